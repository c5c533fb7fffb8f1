/*
 * Combine request body: the target weapon id, defaulting to "-1", the material weapon and
 * accessory id lists, and a success-up flag.
 */
using System.Collections.Generic;

/// <summary>
/// 武器の肥料インベントリ取得リクエストのデータを定義
/// </summary>
public class DeckCombineWeaponSendParam
{
	public string        uwId = (-1).ToString();
	public List<string>  cwIds = new List<string>();
	public List<string>  caIds = new List<string>();
	public bool          isCombineSuccessUp = false;
	
	/// <summary>
	/// Replaces cwIds with each weapon's uwId in order. A null list returns before Clear, so ids
	/// already in cwIds remain.
	/// </summary>
	public void SetMaterialUwIds(List<WeaponModel.Param> weapons)
	{
		if (weapons == null)
		{
			return;
		}
		int cnt = weapons.Count;
		
		this.cwIds.Clear();
		for (int i = 0; i < cnt; ++i)
		{
			this.cwIds.Add(weapons[i].uwId);
		}
	}
	
	/// <summary>
	/// Fills caIds the same way from each accessory's uaId; null input also leaves caIds unchanged.
	/// </summary>
	public void SetMaterialUaIds(List<AccessoryModel.Param> accessory)
	{
		if (accessory == null)
		{
			return;
		}
		int cnt = accessory.Count;
		
		this.caIds.Clear();
		for (int i = 0; i < cnt; ++i)
		{
			this.caIds.Add(accessory[i].uaId);
		}
	}
}
