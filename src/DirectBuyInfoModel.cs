using System;

/// <summary>A product bought directly from a shop banner, as the crystal shop sells it.</summary>
public class DirectBuyInfoModel : BaseModel
{
	public static string URL = "ajax/shop/directbuyinfo";

	public Param result = new Param();

	public class Request
	{
		public string productId = string.Empty;
	}

	[Serializable]
	public class Param
	{
		public UserPurchaseItemListModel.Param.Info info = new UserPurchaseItemListModel.Param.Info();
	}
}
