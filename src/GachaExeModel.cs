/*
 * Describes a gacha draw: the response shape returned by the execute endpoints, and the request
 * body sent to them. GachaExeSendParam.Create copies the id, crystal cost, product id and campaign
 * id from a GachaMaster and reads the player's current crystal count from GlobalDataManager.
 * CreateOncePurchaseItemKr fills only the id, product id and crystal count. Each build draws a
 * fresh token.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ガチャを実行した結果を表す.
/// </summary>
public class GachaExeModel : BaseModel
{
	/// <summary>
	/// Relative endpoint path; URL_TICKET is the ticket-gacha variant of the same action.
	/// </summary>
	public static readonly string URL = "ajax/gacha/exe";
	public static readonly string URL_TICKET = "ajax/ticket-gacha/exe";

	public GachaExeModel.Param result = new Param();

	/// <summary>
	/// ガチャを実行した結果に含まれるデータ.
	/// </summary>
	[System.Serializable]
	public class Param
	{
		// 一部の処理でDictionaryにユニットIDをKeyにして登録しているので、重複（４体以上所持時）がないようにする
		public List<UnitModel.Param> units = new List<UnitModel.Param>();

		public List<CardModel.Param> userCards = new List<CardModel.Param>();
		public List<WeaponModel.Param> userWeapons = new List<WeaponModel.Param>();
		public List<ItemModel.Param> items;
		public int presentNum;
		public List<PresentItem> presentItems = new List<PresentItem>();
		public List<OrderItem> order = new List<OrderItem>();
		/// <summary>
		/// Defaults to -1 until it is set, which keeps it apart from a real count of 0.
		/// </summary>
		public int crystal = -1;
		public int gachaEndFlag = 1;
		public string gachaCutType = string.Empty;
		public GachaStampResult gachaStampResult;
		public GachaMaster gachaMaster;
		public OncePurchaseInfoKr oncePurchaseItemToShop;
		public TutorialPresentModel.Param tutorialPresent = new TutorialPresentModel.Param();
		public CampaignGachaInfo campaignGachaInfo; // キャンペーン情報
	}

	//----------

	public class PresentItem
	{
		public int iId;
		public string name;
		public int rar;
		public int price;
		public string text;
	}
	public class OrderItem
	{
		public int cId;
		public int iId;
		public int elementType;
		public CardModel.Param card;
		public int isLegend;
		/// <summary>
		/// Any nonzero isLegend counts as legend, so 2 gives true just as 1 does.
		/// </summary>
		public bool IsLegend { get { return this.isLegend != 0; } }
	}
}
/// <summary>
/// ガチャ実行リクエストのために Unity 側から POST する対象のクラス
/// </summary>
public class GachaExeSendParam
{
	/// <summary>
	/// このクラスをガチャ情報から作成するためのコンストラクタ
	/// </summary>
	private GachaExeSendParam()
	{
	}
	/// <summary>ガチャ情報から送信パラメータを作成する.</summary>
	public static GachaExeSendParam Create(GachaMaster gachaMaster)
	{
		GachaExeSendParam param = new GachaExeSendParam();
		param.id = gachaMaster.id;
		// Snapshot of the player's crystal count when the parameter is built, not when it is sent.
		param.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
		param.useCrystal = gachaMaster.crystalNum;
		// Format "N" gives 32 hex digits with no hyphens, and every call draws a new value.
		param.token = System.Guid.NewGuid().ToString("N");
		param.productId = gachaMaster.productId;
		// Without campaign info the campaign id sent is 0.
		param.campaignId = gachaMaster.campaignGachaInfo == null ? 0 : gachaMaster.campaignGachaInfo.campaignId;
		return param;
	}

	public static GachaExeSendParam CreateOncePurchaseItemKr(int gachaId, string productId)
	{
		GachaExeSendParam param = new GachaExeSendParam();
		param.id = gachaId;
		param.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
		// useCrystalはゼロで実行
		param.token = System.Guid.NewGuid().ToString("N");
		// campaignId also stays 0 here, because no GachaMaster is read.
		param.productId = productId;
		return param;
	}

	public int id;
	public int nowCrystal;
	public int useCrystal;
	public string token;
	public string productId;	// プロダクトID, クリスタル購入時のIAP
	public int campaignId; // キャンペーンID
}
