/*
 * Holds the trade-shop list response: a title, period text, the item entries and the player's
 * held-item entries. TradeItemInfo keeps its kind as a raw int and exposes it through IconType.
 * From that kind it derives an item id and a count prefix, and only the Item kind yields either.
 */
using System.Collections.Generic;

/* 交換所一覧 ajax/city/shoptradelist */
public class TradeShopListModel : BaseModel {

	public static string URL = "ajax/city/shoptradelist";

	public Param result = new Param();

	public class Param {
		public string timeInfo;
		/// 交換所のタイトル
		public string title = string.Empty;
		/// 交換所一覧（７日間分）
		public List<TradeShopListItemModel.Param> tradeShopItem = new List<TradeShopListItemModel.Param>();
		/// 持ち物情報
		public List<TradeItemInfo> requirementMyItem = new List<TradeItemInfo>();
	}

	/// 交換所リストで表示する１アイテムの情報
	public class TradeItemInfo {
		/// 交換所リストに表示の種類
		public enum IconType {
			Card = 1,           // カード・・・持ち物表示はできない
			Gold = 2,           // お金
			Eather = 3,         // エーテル（使わない）
			Mate = 4,           // 絆ポイントは使わない
			Crystal = 5,        // 宝石
			Weapon = 6,         // 武器は使わない
			Building = 7,       // 建物
			Item = 8,           // アイテム
			Soul = 9,           // 魂
			Accessory = 10,     // アクセサリー
		}
		/// アイコンタイプ
		public int type;
		/// アイコンのアセット名ID
		public int id;
		/// アイコンの表示文字
		public int num;
		//交換所情報
		public int areaId;
		/// 属性抗争イベント用のフラグ
		public bool isEventStatus;
		/// <summary>アイコンタイプ</summary>
		public IconType iconType {
			// The cast does not check range, so a type of 0 or 11 becomes an unnamed IconType and
			// takes the default paths below.
			get { return (IconType)type; }
			set { type = (int)value; }
		}
		/// <summary>取得できるIDを返す。取得できない時は-1を返す</summary>
		public int iId {
			get {
				switch (iconType) {
				case IconType.Item:
					return id;
				}
				return -1;
			}
		}

		/// <summary>
		/// For an Item, isAddSpace true gives "x " and false gives "x"; every other type gives an
		/// empty string.
		/// </summary>
		public string GetExtString(bool isAddSpace) {
			string extString = string.Empty;
			switch (iconType) {
			case IconType.Item:
				extString = "x";
				if (isAddSpace) extString += " ";
				break;
			}
			return extString;
		}
	}
}
