/*
 * Holds the result of the trade-shop exchange call at URL. It carries a completion message and
 * voice, NPC helper entries and special rewards, plus the user status, items and event status that
 * quest results also use.
 */
using System.Collections.Generic;

/* 街(交換所)結果処理　ajax/city/exeshoptrade */
public class TradeCompleteModel : BaseModel {

	public static string URL = "ajax/city/exeshoptrade";

	public Param result = new Param();
	public class Param {

		/// 完了ポップアップに表示するメッセージ。空になれば何も表示しない
		public string completeMsg = string.Empty;

		/// 完了時ボイス
		public string completeAsset = string.Empty;

		/// メラたんの台詞で表示されたデータ
		public List<HelperInfo> npcUsers = new List<HelperInfo>();

		/** クエストモデルと共有 ここから */

		/// 特別報酬
		public List<SpecialTreasurePresentInfo> spTreasures = new List<SpecialTreasurePresentInfo>();

		/// ユーザーの状態
		public int completeTradeShopItem;
		/// <summary>
		/// userStatus, items, advancedJobItem and eventStatus have no initializer, so they stay
		/// null unless the response sets them.
		/// </summary>
		public UserStatusModel.Param userStatus;
		public List<ItemModel.Param> items;
		public AdvancedJobItemModel.Param advancedJobItem;
		public LocationModel.EventStatusParam eventStatus;

		/// QuestCompleteModelのResultAdvancedJobItemをそのまま使う
		public QuestCompleteModel.ResultAdvancedJobItem advancedJobItemRewards;
		/** クエストモデルと共有 ここまで */
	}
}

// ModelとViewで疎結合にするために
public class SpecialTreasurePresentInfo {
	public int spDropId;
	public PresentModel.Param present = new PresentModel.Param();
}
