using System;
using System.Collections.Generic;

/// <summary>The shop's direct buy banners (each opens its page) and the unread message count.</summary>
public class DirectBuyListModel : BaseModel
{
	public static string URL = "ajax/shop/directbuylist";

	public Param result = new Param();

	[Serializable]
	public class PurchaseInfo
	{
		public string productId = string.Empty;
		public string uri = string.Empty;
		public string imageButton = string.Empty;
		public string imagePopup = string.Empty;
		public string labelLimit = string.Empty;
	}

	[Serializable]
	public class Param
	{
		public List<PurchaseInfo> directBuyInfos = new List<PurchaseInfo>();
		public int noReadNum;
	}
}
