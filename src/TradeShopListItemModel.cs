/*
 * Describes one trade-shop item: its id, texts, required items and trade window. Dates arrive as a
 * date string plus timezone fields. The static GetImagePath builds a texture path from an image
 * name.
 */
using System.Collections.Generic;

/// 交換所一覧アイテム詳細 ajax/city/shoptradelistitem
public class TradeShopListItemModel : BaseModel {

	public static string GetImagePath(string itemImage) {
		// For example, "abc" becomes "TexturesDL/TradeShop/abc.png"; a null name formats as empty,
		// giving "TexturesDL/TradeShop/.png".
		return string.Format("TexturesDL/TradeShop/{0}.png", itemImage);
	}

	public Param result = new Param();

	public class Param {
		public int id;
		/// 回交換可能数は交換所アイテム一覧情報として渡ってくる（ここでは要らない）
		public int restCount;
		/// 絶対パスの画像アセット名
		public string itemImage = string.Empty;
		/// アイテムの説明
		public string itemTitle = string.Empty;
		/// アイテムの詳細説明
		public string itemDescription = string.Empty;
		/// 交換アイテムの持ち物（ポップアップ内で使用）
		public List<TradeShopListModel.TradeItemInfo> requirement = new List<TradeShopListModel.TradeItemInfo>();
		/// 交換アイテムの持ち物（ポップアップ内で使用）
		public List<TradeShopListModel.TradeItemInfo> eventRequirement = new List<TradeShopListModel.TradeItemInfo>();
		/// 交換ボタン押したとき「」
		public string confirmMsg = string.Empty;
		/// 交換所アイテムの交換可能開始日
		public WcatDateTime tradeStartTime = new WcatDateTime();
		/// 交換所アイテムの交換可能終了日
		public WcatDateTime tradeEndTime = new WcatDateTime();

		/// 報酬の詳細確認用URL
		public string detailUrl = string.Empty;

		/// <summary>
		/// Fields are kept as received; nothing here parses date into a date value.
		/// </summary>
		public class WcatDateTime {
			// 2019-09-25 12:00:59 " 形式で来る
			public string date;
			public int timezone_type;
			public string timezone;
		}
	}
}
