/*
 * Weapon-gacha counterpart of GachaExeModel: the response shape from the weapon execute endpoints,
 * and the request body built from a GachaWeaponInfoModel.Param.Info. This body names the gacha id
 * gId and carries no product id.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ガチャを実行した結果を表す.
/// </summary>
public class GachaWeaponExeModel : BaseModel
{
	public static readonly string URL = "ajax/gacha/weaponexe";
	public static readonly string URL_TICKET = "ajax/ticket-gacha/weaponexe";

	public GachaWeaponExeModel.Param result = new Param();

	/// <summary>
	/// ガチャを実行した結果に含まれるデータ.
	/// </summary>
	[System.Serializable]
	public class Param
	{
		public List<WeaponModel.Param> weapons = new List<WeaponModel.Param>();
		public List<ItemModel.Param> items;
		public int presentNum;
		/// <summary>
		/// Defaults to -1 until it is set, which keeps it apart from a real count of 0.
		/// </summary>
		public int crystal = -1;
		public int presentCnt;
		public GachaWeaponInfoModel.Param.Info gachaMaster;
		public CampaignGachaInfo campaignGachaInfo;
		public TutorialPresentModel.Param tutorialPresent = new TutorialPresentModel.Param();
		public int gachaEndFlag = 1;

		/// <summary>
		/// Any nonzero flag allows a retry; with the default of 1 this is true until a response
		/// sets 0.
		/// </summary>
		public bool EnableRetry { get { return (this.gachaEndFlag != 0); } }
	}
}

/// <summary>
/// ガチャ実行リクエストのために Unity 側から POST する対象のクラス
/// </summary>
public class GachaWeaponExeSendParam
{
	/// <summary>
	/// このクラスをガチャ情報から作成するためのコンストラクタ
	/// </summary>
	private GachaWeaponExeSendParam()
	{
	}

	/// <summary>ガチャ情報から送信パラメータを作成する.</summary>
	public static GachaWeaponExeSendParam Create(GachaWeaponInfoModel.Param.Info gachaInfo)
	{
		GachaWeaponExeSendParam param = new GachaWeaponExeSendParam();
		param.gId = gachaInfo.id;
		param.nowCrystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;
		param.useCrystal = gachaInfo.CrystalNum;
		param.token = System.Guid.NewGuid().ToString("N");
		// The campaign id is 0 when the info has no campaign, and the token is new on every call.
		param.campaignId = gachaInfo.campaignGachaInfo == null ? 0 : gachaInfo.campaignGachaInfo.campaignId;
		return param;
	}

	public int gId;
	public int nowCrystal;
	public int useCrystal;
	public string token;
	public int campaignId; // キャンペーンID
}
