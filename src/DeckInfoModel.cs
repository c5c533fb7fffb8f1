/*
 * Carries the two banner names the deck info call returns. GetButtonBannerPath turns such a name
 * into its texture path under the inn banner folder.
 */
using System;

/// <summary>The inn's banners (weapon top and weapon combine).</summary>
public class DeckInfoModel : BaseModel
{
	public static string URL = "ajax/deck/info";

	public Param result = new Param();

	public static string GetButtonBannerPath(string name)
	{
		return "TexturesDL/Inn/Banner/" + name;
	}

	[Serializable]
	public class Param
	{
		public string topWeaponBanner = string.Empty;
		public string weaponCombineBanner = string.Empty;
	}
}
