/*
 * Holds one gacha's master data and presents it to the gacha button and the event banner through
 * their model interfaces. It turns raw int codes into enums and file names into texture paths.
 * UpdateCampaignInfo swaps the campaign info, and PathBalloonImg, CampaignDesc and the campaign id
 * that GachaExeSendParam.Create sends all read its current value.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// ガチャに関する定義を持ったマスタデータです.
/// </summary>
/// <remarks>ガチャ情報取得<see cref="GachaInfoModel"/>で使うため、対象URL取得関連メソッドは使わない</remarks>
public class GachaMaster : UI_GachaButton.IGachaButtonModel, UI_GachaEventBanner.IGachaBannerModel
{
	// 無料ガチャ＆チュートリアルガチャのID.
	static readonly int[] s_TutorialGachaIds = new int[]{
		100,	 // 無料ガチャ.
		10000	 // チュートリアルガチャ.
	};


	/// <summary>ガチャのリンク動作の種類を表します.</summary>
	public enum LINK_TYPE
	{
		NONE = 0,  //ガチャ結果画面を開く挙動
		NEWS = 1,  //ガチャ内容説明リンク挙動
	}


	public int id; // ガチャID.
	public string name = string.Empty; // 名前.
	public string description = string.Empty; // 説明文.
	public string bannerImg = string.Empty; // バナー画像.
	public int linkType; // リンクタイプ.
	public string linkUrl = string.Empty; // リンク先URL.
	public string buttonImg = string.Empty; // ボタン画像.
	public string productId = string.Empty; // 商品ID.
	public int friendPoint; // フレポ.
	public int crystalNum; // 必要クリスタル個数.
	public GachaCostItem costItem; // ガチャチケット.
	public int weaponType; // 武器種別.
	public int level; // キャラレベル制限.
	public int num; // 引ける数.
	public List<CardAd> cardAds = new List<CardAd>();
	public int chanceNum; // チャンス枠対象数.
	public int chanceRarity; // チャンス枠レアリティ下限値.

	public int adPlacementType; // 広告タイプ. ADPlacementTypeのIndex

	public FreeGachaInfo freeGachaInfo; // 無料ガチャ情報.
	public CampaignGachaInfo campaignGachaInfo; // キャンペーン情報

	public string bannerDurationText = string.Empty; // バナー上のテキスト
	public string bannerWarningText = string.Empty; // バナーの注意事項

	public enum AD_PLACEMENT_TYPE
	{
		Top, // ゲーム画面トップ
		ImmediatelyAbove, // ボタン直上
	}


	/// <summary>ガチャ実行で使われるアイテムです.</summary>
	public class CardAd
	{
		public int cId;
		public int motionType;
		public int motionSubType;
		public int rar;
		public string preName;
		public string name;
		public string cvName;
		public int maxHp;
		public int maxSp;
		public int maxAtk;
		public int maxDef;
		public int maxHit;
		public int maxAgi;
		public string as1Name;
		public string as2Name;
		public string lsName;
		public int weaponSubId;
		public int weaponClass; // ver4.0.0のトレジャーハントによるガチャは存在しないはずなのでWeapon.ClassType型ではなく数値でデータを受け取っている.
		public int elementType;
		public CardModel.Param.AdvancedJobInfo advancedJobInfo = new CardModel.Param.AdvancedJobInfo();	// UnitModel準拠 (ver5.8.0)
		public CardModel.Param card = new CardModel.Param();	// UnitModel準拠 (ver5.8.0)

		public Refer.WeaponType WeaponType()
		{
			// Plain cast: a weaponClass with no matching enum member still converts without error.
			return (Refer.WeaponType)this.weaponClass;
		}
	}


	/// <summary>クリスタル消費数.</summary>
	public int CrystalNum
	{
		get { return this.crystalNum; }
	}

	/// <summary>必要チケット情報.</summary>
	public GachaCostItem CostItem
	{
		get { return this.costItem; }
	}

	/// <summary>バナー画像パス.</summary>
	public string PathBannerImg
	{
		get { return GachaInfoModel.GetBannerPath(this.bannerImg); }
	}

	/// <summary>ガチャ開催期間テキスト</summary>
	public string Term
	{
		get { return this.bannerDurationText; }
	}

	/// <summary>ガチャ注意事項テキスト</summary>
	public string Caution
	{
		get { return this.bannerWarningText; }
	}

	/// <summary>ボタン画像パス.</summary>
	public string PathButtonImg
	{
		// Gives an empty string, not null, when no button image is set, unlike PathBalloonImg.
		get { return !string.IsNullOrEmpty(this.buttonImg) ? "TexturesDL/Gacha/Button/" + this.buttonImg : string.Empty; }
	}

	/// <summary>リンク動作の種類.</summary>
	public LINK_TYPE LinkType
	{
		// Unchecked cast, so a code other than 0 or 1 yields an unnamed LINK_TYPE value.
		get { return (LINK_TYPE)this.linkType; }
	}

	/// <summary>ニュース画面のURL(無指定ならお知らせのURL)</summary>
	public string NewsLinkUrl
	{
		// A set linkUrl is treated as a path on the app host, so "news/5" becomes APP_HOST +
		// "news/5"; an empty or null linkUrl falls back to the notification news URL.
		get { return string.IsNullOrEmpty(this.linkUrl) ? GlobalDataManager.NotificationUrl_News : NetworkManager.APP_HOST + this.linkUrl; }
	}

	/// <summary>広告の表示タイプ</summary>
	public AD_PLACEMENT_TYPE AdPlacementType
	{
		// Only 0 maps to Top; every other code, for example 1 or 5, maps to ImmediatelyAbove.
		get { return this.adPlacementType == 0 ? AD_PLACEMENT_TYPE.Top : AD_PLACEMENT_TYPE.ImmediatelyAbove; }
	}

	/// <summary>チュートリアルガチャか</summary>
	public bool IsTutorialGacha
	{
		get
		{
			// True only for the ids 100 and 10000 listed in s_TutorialGachaIds.
			return Array.Exists<int>(s_TutorialGachaIds, x => x == this.id);
		}
	}

	/// <summary>キャンペーン情報.</summary>
	public CampaignGachaInfo CampaignGachaInfo
	{
		get { return campaignGachaInfo; }
	}

	/// <summary> 無料ガチャ情報 </summary>
	public FreeGachaInfo FreeGachaInfo
	{
		get { return freeGachaInfo; }
	}

	/// <summary>キャンペーンで表示する吹き出し画像.</summary>
	public string PathBalloonImg
	{
		get
		{
			// Null when no campaign info is attached; otherwise the campaign's own path, which is
			// itself null for an empty image name.
			return campaignGachaInfo == null ? null : campaignGachaInfo.buttonTopImgPath;
		}
	}

	// キャンペーン期間などの説明文.
	public string CampaignDesc
	{
		get { return campaignGachaInfo == null ? null : campaignGachaInfo.desc; }
	}

	// キャンペーン情報更新.
	public void UpdateCampaignInfo(CampaignGachaInfo campaignInfo)
	{
		// Replaces the reference outright. Passing null removes the campaign, so PathBalloonImg
		// and CampaignDesc return null and a later GachaExeSendParam.Create sends campaign id 0.
		this.campaignGachaInfo = campaignInfo;
	}
}
