/*
 * Holds campaign data for one gacha; buttonTopImgPath builds the balloon texture path from the
 * image name, or gives null when no name is set.
 */
using UnityEngine;

public class CampaignGachaInfo
{
	public int campaignId;
	public string buttonTopImg;
	public string desc;

	public string buttonTopImgPath
	{
		get
		{
			return !string.IsNullOrEmpty( this.buttonTopImg ) ? "TexturesDL/Gacha/ButtonTop/" + this.buttonTopImg : null;
		}
	}
}
