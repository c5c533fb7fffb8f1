/*
 * Receives the shop reply: a list of products, each with price, crystal count, texts and image
 * names, plus one news banner. The two path helpers turn image names into resource paths by plain
 * concatenation, so GetOfferImagePath("x") gives "TexturesDL/Shop/Offer/x".
 */
using System;
using System.Collections.Generic;

/// <summary>The crystal shop: the products on sale (plain and bonus offers) and the news banner.</summary>
public class UserPurchaseItemListModel : BaseModel
{
	public static string URL = "ajax/user/purchaseitemlist";

	public Param result = new Param();

	public enum ITEM_TYPE
	{
		PRODUCT = 1,
		BONUS = 2,
	}

	public static string GetOfferImagePath(string name)
	{
		return "TexturesDL/Shop/Offer/" + name;
	}

	public static string GetTitleImagePath(string name)
	{
		return "TexturesDL/Shop/Title/" + name;
	}

	[Serializable]
	public class Param
	{
		/// <summary>A product of the shop.</summary>
		[Serializable]
		public class Info
		{
			public string productId = string.Empty;
			/// <summary>
			/// Stored as an int holding an ITEM_TYPE value, so compare it through a cast. It
			/// defaults to PRODUCT.
			/// </summary>
			public int type = (int)ITEM_TYPE.PRODUCT;
			public string name = string.Empty;
			public int priceIncludeTax;
			public int crystalNum;
			public string iconImg = string.Empty;
			public string confirmText = string.Empty;
			public string bottomText = string.Empty;
			public string warningText = string.Empty;
			public string offerImage = string.Empty;
			public string titleImage = string.Empty;
		}

		[Serializable]
		public class NewsBanner
		{
			public string title = string.Empty;
			public string url = string.Empty;
		}

		public List<Info> shopList = new List<Info>();
		/// <summary>
		/// Defaults to an empty banner rather than null.
		/// </summary>
		public NewsBanner newsBanner = new NewsBanner();
	}
}
