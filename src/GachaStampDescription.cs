/*
 * Text and reward ids for one stamp, which GachaStampModel looks up by descKey.
 */
using UnityEngine;

public class GachaStampDescription
{
	public string descKey;
	public string title;
	public string desc;
	public int resType;
	public int itemId;
	public int weaponId;
}
