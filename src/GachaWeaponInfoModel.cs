/*
 * Holds the weapon-gacha list response: the gacha entries, the revival and ticket gacha lists,
 * link texts and a purchase banner. Each Info entry mirrors GachaMaster's button and banner
 * properties for weapon gachas and carries its weapon lineup in weaponAds. FindGachaMaster locates
 * an entry by id so that UpdateCampaignInfo can swap its campaign data in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GachaWeaponInfoModel : BaseModel
{
	public static readonly string URL = "ajax/gacha/weaponinfo";
	public static readonly string URL_TICKET = "ajax/ticket-gacha/weaponinfo";

	public GachaWeaponInfoModel.Param result = new Param();

	[System.Serializable]
	public class Param
	{
		public List<Info> gachaMasterList = new List<Info>();
		public List<ItemModel.Param> items;
		public GachaRevivalModel revivalGachaInfo;
		public GachaRevivalModel ticketGachaInfo;
		public string termsRune = string.Empty;
		public string linkWard = string.Empty;
		public string linkUrl = string.Empty;
		public string rateWard = "出現武器一覧";
		public string rateUrl = string.Empty;
		public string newsUrl = string.Empty;
		public string purchaseBannerImage;

		/// <summary>
		/// True only when the info object exists and its gacha list has at least one entry;
		/// HasTicketGacha applies the same test to ticketGachaInfo.
		/// </summary>
		public bool HasRevivalGacha { get { return (revivalGachaInfo != null) && (revivalGachaInfo.gachaList.Any()); } }
		public bool HasTicketGacha { get { return (ticketGachaInfo != null) && (ticketGachaInfo.gachaList.Any()); } }


		/// <summary>起爆剤購入時のバナー画像のパスを返す</summary>
		public string PurchaseBannerPath
		{
			get
			{
				// Gives null rather than a built path when no image name is set.
				return !string.IsNullOrEmpty(this.purchaseBannerImage) ? GachaInfoModel.GetPurchaseBannerPath(this.purchaseBannerImage) : null;
			}
		}


		public Info FindGachaMaster(int id)
		{
			// Null when the list itself is null or no entry has the id; with duplicate ids the
			// first entry wins.
			return (this.gachaMasterList == null) ? null : this.gachaMasterList.Find(x => x.id == id);
		}

		// 指定IDのガチャのキャンペーン情報更新.
		public void UpdateCampaignInfo(int id, CampaignGachaInfo campaignInfo)
		{
			// An unknown id is ignored silently, leaving every entry unchanged.
			Info info = this.FindGachaMaster(id);
			if (info != null)
			{
				info.UpdateCampaignInfo(campaignInfo);
			}
		}


		/// <summary>ゲーム中の情報取得API. 現状だけだと残りガチャ回数が取れない</summary>
		public class Info : UI_GachaButton.IGachaButtonModel, UI_GachaEventBanner.IGachaBannerModel
		{
			/// <summary>武器ガチャ枠*8.</summary>
			public List<WeaponAd> weaponAds = new List<WeaponAd>();

			public int id;
			public string name = string.Empty;
			public string description = string.Empty;
			public string bannerImg = string.Empty;
			public int crystalNum;
			public GachaCostItem costItem;
			public int weaponType;
			public int num;
			public int chanceNum;
			public int chanceRarity;

			public int linkType;
			public string linkUrl = string.Empty;

			public string buttonImg = string.Empty;

			public int adPlacementType; // 広告タイプ. ADPlacementTypeのIndex

			public CampaignGachaInfo campaignGachaInfo; // キャンペーン情報

			public string bannerDurationText = string.Empty; // バナー上のテキスト
			public string bannerWarningText = string.Empty; // バナーの注意事項

			/// <summary>
			/// Explicit interface member, so it is reachable only through an IGachaButtonModel
			/// reference.
			/// </summary>
			FreeGachaInfo UI_GachaButton.IGachaButtonModel.FreeGachaInfo
			{
				get
				{
					return null;
				} // 武器ガチャは無料ガチャがないので、常にnull
			}

			/// <summary>広告の表示位置を表します.</summary>
			public enum AD_PLACEMENT_TYPE
			{
				/// <summary>
				/// This is a separate enum from GachaMaster.AD_PLACEMENT_TYPE with the same
				/// members, so values do not convert between the two without a cast.
				/// </summary>
				Top, // ゲーム画面トップ
				ImmediatelyAbove, // ボタン直上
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
				// Gives an empty string, not null, when no button image is set.
				get { return !string.IsNullOrEmpty(this.buttonImg) ? "TexturesDL/Gacha/Button/" + this.buttonImg : string.Empty; }
			}

			/// <summary>リンク動作の種類.</summary>
			public GachaMaster.LINK_TYPE LinkType
			{
				// Uses GachaMaster's LINK_TYPE, the same type the banner interface exposes,
				// through an unchecked cast of the raw code.
				get { return (GachaMaster.LINK_TYPE)this.linkType; }
			}

			/// <summary>ニュース画面のURL(無指定ならお知らせのURL)</summary>
			public string NewsLinkUrl
			{
				// A set linkUrl is appended to APP_HOST; an empty one falls back to the
				// notification news URL.
				get { return string.IsNullOrEmpty(this.linkUrl) ? GlobalDataManager.NotificationUrl_News : NetworkManager.APP_HOST + this.linkUrl; }
			}

			// チュートリアルガチャのIDリスト（無料ガチャ、チュートリアルガチャ）.
			private static readonly int[] s_TutorialGachaIds = new int[]{
                100 ,	// 無料ガチャ.
				10000	// チュートリアルガチャ.
			};

			/// <summary>チュートリアルガチャか</summary>
			public bool IsTutorialGacha
			{
				get
				{
					// Checks the same ids as GachaMaster's list, but they are kept in a separate
					// array, so a change to one does not reach the other.
					return Array.Exists(s_TutorialGachaIds, x => x == this.id);
				}
			}

			// 広告が出る位置.
			public AD_PLACEMENT_TYPE AdPlacementType
			{
				// Only 0 maps to Top; any other code maps to ImmediatelyAbove.
				get { return this.adPlacementType == 0 ? AD_PLACEMENT_TYPE.Top : AD_PLACEMENT_TYPE.ImmediatelyAbove; }
			}

			public CampaignGachaInfo CampaignGachaInfo
			{
				get { return campaignGachaInfo; }
			}

			/// <summary>キャンペーンで表示する吹き出し画像.</summary>
			public string PathBalloonImg
			{
				get
				{
					// Null with no campaign; otherwise the campaign's path, which is itself null
					// for an empty image name.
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
				// Replaces the reference. Null clears the campaign, so PathBalloonImg and
				// CampaignDesc return null and GachaWeaponExeSendParam.Create sends campaign id 0.
				this.campaignGachaInfo = campaignInfo;
			}


			/// <summary>ゲーム中の情報取得API. 現状だけだと残りガチャ回数が取れない .</summary>
			/// <remarks>ガチャ回数制限を実装する際は必要になるので、GachaInfoにあったパラメータは残しています.</remarks>
			public class WeaponAd
			{
				public int wId;
				/// <summary>
				/// Holds the id as the string "0" by default rather than null.
				/// </summary>
				public string uwId = 0.ToString();
				public int rar;
				public string name;
				public int maxAtk;
				public int maxDef;
				public int maxHit;
				public int maxAgi;
				public int elem;
				public int elemAtk;
				public int stat;
				public int statLv;
				public int wsType1;
				public int wsId1;
				public string wsName1;
				public int wsType2;
				public int wsId2;
				public string wsName2;
				public int wsType3;
				public int wsId3;
				public string wsName3;
				public int wsType4;
				public int wsId4;
				public string wsName4;

				/// <summary>
				/// Integer division keeps the digits above the lowest four; for example, wId 30512
				/// gives type 3.
				/// </summary>
				public Refer.WeaponType type { get { return (Refer.WeaponType)(this.wId / 10000); } }
				public int SkillCount
				{
					get
					{
						// Counts filled skill slots from the first one on and stops at the first
						// zero type, so wsType1 5, wsType2 0 and wsType3 7 give 1.
						if (this.wsType1 == 0) return 0;
						if (this.wsType2 == 0) return 1;
						if (this.wsType3 == 0) return 2;
						if (this.wsType4 == 0) return 3;
						return 4;
					}
				}
			}
		}
	}
}
