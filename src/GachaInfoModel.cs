using System;
using System.Collections.Generic;

/// <summary>The character gachas on offer, their stamp cards, and the once-only purchase offer when there is one.</summary>
public class GachaInfoModel : BaseModel
{
	public static string URL = "ajax/gacha/info";

	public Param result = new Param();

	public static string GetBannerPath(string name)
	{
		return "TexturesDL/Gacha/Banner/" + name;
	}

	public static string GetPurchaseBannerPath(string name)
	{
		return "TexturesDL/Gacha/PurchaseBanner/" + name;
	}

	[Serializable]
	public class Param
	{
		public List<GachaMaster> gachaList = new List<GachaMaster>();
		/// <summary>The stamp cards of the gachas that have one.</summary>
		public List<GachaStampModel> gachaStamps = new List<GachaStampModel>();
		public OncePurchaseInfoKr oncePurchaseInfoKr;
	}
}
