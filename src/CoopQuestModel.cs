/*
 * Defines the data shape of the coop quest list response: a path constant and a result Param that
 * holds missions, event missions, quests, raid and monthly boss data, campaign banners and flags.
 * Nested types add small helpers that turn stored fields into asset paths, enum values, Unity
 * vectors and display strings. Param's lookups guard against null lists and out-of-range indexes.
 * For example, a Quest's default campaignIconId of -1 passed to GetCampaignIconName yields an
 * empty string. RaidBoss's nested types compare themselves against another instance field by field
 * and report true on the first difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
//サーバーレスポンスのモデル定義

public class CoopQuestModel : BaseModel
{
	//URL
	public const string path = "ajax/coop2/questlist";
	/// <summary>
	/// Starts as an empty Param, so result is non-null before any data is assigned.
	/// </summary>
	public CoopQuestModel.Param result = new CoopQuestModel.Param();
	        
	public class Param
	{
		public List<CoopQuestModel.Mission> coopLists = new List<CoopQuestModel.Mission>();
		public List<CoopQuestModel.EventMission> coopEventLists = new List<CoopQuestModel.EventMission>();
		public List<CoopQuestModel.Quest> coopQuests = new List<CoopQuestModel.Quest>();
		public bool isAutoMultiEnabled;

		public BaseModel.FooterData footerData = new BaseModel.FooterData();
		public List<LocationCategoryData> categoryDataList = new List<LocationCategoryData>();
		public bool isOpenComment;
		public bool isOpenCharaChangeNotice;
		public bool enableOnlineMatch;
		public bool changeChara;
		public bool publishListOpen;
		public int publishListCount;
		public int openExBoard;
		public BaseModel.ItemShopBanner itemShopBannerData;
		public CoopQuestModel.RaidReward raidReward;
		public CoopQuestModel.RaidBoss raidBoss;
		public CoopQuestModel.MonthlyBoss monthlyBoss;
		public List<CoopQuestModel.CoopCampaignBanner> campaignBannerList = new List<CoopQuestModel.CoopCampaignBanner>();
		public List<string> campaignIconNames = new List<string>();
		/// <summary>
		/// bingoInfo has no initializer and stays null unless assigned, unlike the lists above it.
		/// </summary>
		public List<BingoInfoModel.SheetInfo> bingoInfo;
		public AdvancedJobItemModel.Param advancedJobItemInfo = null;
		public int stampNum = -1;
		public string roomAssetPath = string.Empty;
		
		/// <summary>
		/// True only when the banner list exists and holds at least one entry; a null list counts
		/// as empty.
		/// </summary>
		public bool HasCampaignBannerList()
		{
			if (campaignBannerList == null)
			{
				return false;
			}
			
			return 0 < campaignBannerList.Count;
		}
		
		/// <summary>
		/// Maps an icon id to a name by list index. A negative id, a null list, or an id equal to
		/// or past the count returns string.Empty. For example, with three names, id 3 gives an
		/// empty string and id 2 gives the last name.
		/// </summary>
		public string GetCampaignIconName(int id)
		{
			if (id < 0)
			{
				return string.Empty;
			}
			
			if (campaignIconNames == null)
			{
				return string.Empty;
			}
			
			if (campaignIconNames.Count <= id)
			{
				return string.Empty;
			}
			
			return campaignIconNames[id];
		}
		
		/// <summary>
		/// HasRaidBoss and HasRaidReward only test for null, so an object that exists with empty
		/// fields still counts as present.
		/// </summary>
		public bool HasRaidBoss()
		{
			return (this.raidBoss != null);
		}
		
		public bool HasRaidReward()
		{
			return (this.raidReward != null);
		}
	}
	
	public class Mission
	{
		public int locationId;
		public string name;
		public int gt;
		public int hasBoostCampaign;
		public int category;
		public int lockFlag;
		public string message;
		/// <summary>
		/// Lobby and clear music names have fixed defaults that stay in place when no value is
		/// assigned.
		/// </summary>
		public string bgmNameLobby = "Song_Portal";
		public string bgmNameClear = "Song";
		public string stampAsset = string.Empty;
		public string bannerImg = string.Empty;
		public string lockDescription = string.Empty;
		public string rewardURLKr = string.Empty;
		
		/// <summary>
		/// 開催時間外ボタンのリスト.
		/// </summary>
		public List<AdditionalEventButtonInfo> eventButtonInfo = new List<AdditionalEventButtonInfo>();
		
		public int[]     childLocationIdList;
		public List<CoopQuestModel.CoopQuestCountMap> questCountMap;
		
		/// <summary>
		/// Read-only alias that returns the raw gt field.
		/// </summary>
		public int gameType
		{	
			get { return gt; }	
		}
		
		/// <summary>
		/// True when the child id array is non-null and holds at least one id.
		/// </summary>
		public bool HasChild
		{
			get
			{
				return this.childLocationIdList != null && this.childLocationIdList.Length > 0;
			}
		}
		
		/// <summary>
		/// Scans questCountMap and returns the num of the last entry whose difficulty equals diff.
		/// It returns 0 when the map is null or nothing matches. For example, entries (1,4) and
		/// (2,6) with diff 2 give 6.
		/// </summary>
		public int GetTotalQuestNumInDifficulty(int diff)
		{
			int total = 0;
			
			if (null != this.questCountMap)
			{
				for (int i = 0; i<this.questCountMap.Count; ++i)
				{
					if (diff == this.questCountMap[i].difficulty)
					{
						total = this.questCountMap[i].num;
					}
				}
			}
			
			return total;
		}
		
		/// <summary>
		/// Delegates to AssetModel.LocationEventStamp to turn stampAsset into a full asset path.
		/// </summary>
		public string GetStampPath()
		{
			return AssetModel.LocationEventStamp.GetAssetPath(stampAsset);
		}
	}
	
	/// <summary>
	/// Extends Mission with background image names, news placement and links, event status and
	/// trade shop data.
	/// </summary>
	public class EventMission : CoopQuestModel.Mission
	{
		public List<string> bgImgList;
		
		public float newsPosX;
		public float newsPosY;
		
		/// <summary>
		/// イベント残り時間文字列
		/// example>
		/// みんなのいのちは { 28 } 日
		/// 自分のいのちは { 11：15：47 }
		/// </summary>
		public string limitTimeInfo = string.Empty;
		public string newsUrl = string.Empty;
		public string newsUrlIcon = string.Empty;
		public string campaignDifficultStampPath = string.Empty;
		public string campaignDifficultStampName = string.Empty;

		public LocationModel.EventStatusParam eventStatus;

		//交換所
		public LocationModel.EventTradeShop eventTradeShop;


		/// <summary>
		/// True when Util.Size reports at least one background image name.
		/// </summary>
		public bool hasBgImg()
		{
			if (Util.Size(bgImgList) > 0)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Builds one .png path under the Location folder per background name, in list order; names
		/// A and B give Location/A.png and Location/B.png.
		/// </summary>
		public List<string> GetImageAssetPaths()
		{
			List<string> imageNames = new List<string>();
			for (int i = 0; i < Util.Size(bgImgList); ++i)
			{
				imageNames.Add(string.Format("Location/{0}.png", bgImgList[i]));
			}
			return imageNames;
		}
		
		/// <summary>
		/// Only the first background name is used for the prefab path; with no names the result is
		/// string.Empty.
		/// </summary>
		public string GetPrefabAssetPath()
		{
			if (Util.Size(bgImgList) > 0)
			{
				return string.Format("Location/{0}.prefab", bgImgList[0]);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Prefixes the name with the no-offset stamp folder and adds no extension.
		/// </summary>
		public static string GetNoOffsetCampaignStampPath(string name)
		{
			return "Location/CoopEventStamp/NoOffset/" + name;
		}
	}
	
	/// <summary>
	/// One quest entry. Int flags are read as booleans through the Is properties, and questStatus
	/// is exposed as QuestModel.Param.Status.
	/// </summary>
	public class Quest
	{
		public int    questId;
		public int    listId;
		public int    appear;
		public string name;
		public int    teamExp;
		public int    teamBp;
		public int    talkFlg;
		public int    aloneFlg;
		public string talkEventName;
		public string clearRequirement;
		public int    difficulty;
		public int 	  questStatus; //New or Challengable
		
		public string campaignDesc;
		
		public QuestRestrict restrict;

		public List<BaseModel.TipsGroup>	tips;
		
		public string imgAtlasPath;
		public string imgSpriteBG;
		public string imgRequirementBG;
		public string imgDescriptionBG;
		public string imgTitleLine;
		public string imgSubMissionDescription;
		
		public string talkImg;
		public string talkImgOffset;
		
		/// <summary>
		/// -1 marks no campaign icon; GetCampaignIconName returns string.Empty for it.
		/// </summary>
		public int campaignIconId = -1;
		public int campaignIconWeight = -1;
		public string hcText = string.Empty;
		public string dispRestCount = string.Empty;
		public string campaignStampName = string.Empty;
		
		/// <summary>
		/// モンスターデータ
		/// OPTIONALかもなので、取得できない場合があります
		/// </summary>
		public List<QuestModel.Param.MonsterInfo> monsterData = new List<QuestModel.Param.MonsterInfo>();
		
		/// <summary>
		/// -1 when no best point value has been assigned.
		/// </summary>
		public int    bestPoint = -1;
		public string bestPointFormat = string.Empty;

		public string eventInfo;

		public string rewardURLKr;

		public string colorLabelName = string.Empty;
		public string colorLabelTitleDifficulty = string.Empty;
		public string colorLabelTitleQuestCode = string.Empty;
		public string colorLabelMainMissions = string.Empty;//メインミッションのカラー。
		public string colorLabelSubMissions = string.Empty;//サブミッションのカラー。
		
		/// <summary>
		/// Casts the raw int without a range check, so values outside the enum become unnamed
		/// Status values.
		/// </summary>
		public QuestModel.Param.Status QuestStatus{ get{ return (QuestModel.Param.Status)this.questStatus; } }
		
		public bool IsNew{ get{ return this.QuestStatus == QuestModel.Param.Status.New; } }
		/// <summary>
		/// Any positive flag counts as true; zero and negative values count as false.
		/// </summary>
		public bool IsTalk{ get{ return 0 < this.talkFlg; } }
		public bool IsAlone{ get{ return 0 < this.aloneFlg; } }
		public bool HasTalkImg{ get { return !string.IsNullOrEmpty(this.talkImg); } }
		
		/// <summary>
		/// Wraps talkImg in the TalkImg folder with a .png suffix. An empty name still yields a
		/// path, so HasTalkImg is the check to make first.
		/// </summary>
		public string GetTalkImgPath()
		{
			return "Location/TalkImg/" + this.talkImg + ".png";
		}
		
		/// <summary>
		/// Parsing of the offset string is delegated to QuestModel.Param.ParseOffsetString.
		/// </summary>
		public Vector3 GetTalkImgOffset()
		{
			return QuestModel.Param.ParseOffsetString(this.talkImgOffset);
		}
	}
	
	/// <summary>
	/// Monthly boss entry: the required item, a rate, a single boss and an optional array of
	/// bosses.
	/// </summary>
	public class MonthlyBoss
	{
		public class Item
		{
			public int id;
			public string requireNum = string.Empty;
			public string itemFormat = "{0:#,0}";
			
			/// <summary>
			/// id is zero-padded to six digits, so 42 gives item_000042.png.
			/// </summary>
			public string GetImagePath()
			{
				return string.Format("TexturesDL/CoopQuest/MonthlyBoss/item_{0:D6}.png", id);
			}
			
			/// <summary>
			/// Finds the first stocked item on the global player whose iId matches and formats its
			/// count with itemFormat. With no match the count is 0. The default format groups
			/// thousands, so 12345 gives 12,345.
			/// </summary>
			public string GetHaveNum()
			{
				int holdNum = 0;
				ItemModel.Param item = Singleton<GlobalDataManager>.I.m_Player.stockItems.FirstOrDefault(i => i.iId == this.id);
				if ( item != null )
				{
					holdNum = item.num;
				}
				return string.Format(this.itemFormat, holdNum);
			}
		}
		
		/// <summary>
		/// The float arrays are read by fixed index, so each must be at least as long as the
		/// getters that read it require.
		/// </summary>
		public class BossStatus
		{
			public int id;
			public int lv;
			public int modelId;
			public string name = string.Empty;
			public int hp = 1;
			/// <summary>
			/// modelOffset carries four values: x, y and z for ModelOffset, plus a fourth for the
			/// side shift in TwoModelOffset.
			/// </summary>
			public float[] modelOffset   = new float[] { -0.03f, -0.5f, -0.17f, -0.25f };
			public float[] modelRotation = new float[] { 0.0f,    180.0f, 0.0f  };
			public float[] modelScale    = new float[] { 0.2f,    0.2f,  0.2f,  };
			/// <summary>
			/// modelLightDir needs four values to fill the Vector4 in ModelLightDir.
			/// </summary>
			public float[] modelLightDir = new float[] { 0.0f,    1.0f,  -0.5f, 0.0f };
			
			/// <summary>
			/// Widens the int hp to long, the same type RaidStatus.HP returns.
			/// </summary>
			public long HP
			{
				get
				{
					return this.hp;
				}
			}
			
			public Vector3 ModelOffset
			{
				get
				{
					return new Vector3(this.modelOffset[0], this.modelOffset[1], this.modelOffset[2]);
				}
			}
			
			public Quaternion ModelRotation
			{
				get
				{
					return Quaternion.Euler(this.modelRotation[0], this.modelRotation[1], this.modelRotation[2]);
				}
			}
			
			public Vector4 ModelLightDir
			{
				get
				{
					return new Vector4(this.modelLightDir[0], this.modelLightDir[1], this.modelLightDir[2], modelLightDir[3]);
				}
			}
			
			public Vector3 ModelScale
			{
				get
				{
					return new Vector3(this.modelScale[0], this.modelScale[1], this.modelScale[2]);
				}
			}
			
			/// <summary>
			/// Shifts ModelOffset along x by modelOffset[3] with the sign (-1)^index, which puts
			/// two models on opposite sides. With the defaults, index 0 gives x = -0.03 + -0.25 =
			/// -0.28 and index 1 gives x = -0.03 + 0.25 = 0.22.
			/// </summary>
			public Vector3 TwoModelOffset(int index)
			{
				Vector3 dirOffset = new Vector3(Mathf.Pow(-1.0f, index)*this.modelOffset[3], 0, 0);
				return this.ModelOffset + dirOffset;
			}
			
			/// <summary>
			/// id is padded to eight digits, so 42 gives mns_00000042.png.
			/// </summary>
			public string IconPath
			{
				get
				{
					return "TexturesDL/Monster/ThumbnailTextures/mns_" + this.id.ToString("D8") + ".png";
				}
			}
		}
	
		public int locationId = -1;
		public int rate;
		public Item item = new Item();
		public BossStatus boss = new BossStatus();
		/// <summary>
		/// bosses has no initializer and stays null unless set, unlike the single boss.
		/// </summary>
		public BossStatus[] bosses;
	}
	
	public class RaidBoss
	{
		/// <summary>
		/// Raid progress arrives as strings. HP and MaxHP parse them with long.Parse, which throws
		/// on the default empty string or on non-numeric text.
		/// </summary>
		public class RaidStatus
		{
			public int level;
			public string hp = string.Empty;
			public string maxHp = string.Empty;
			public string icon = string.Empty;
			public string expiredAt = string.Empty;

			public long HP
			{
				get
				{
					return long.Parse(this.hp);
				}
			}
			
			public long MaxHP
			{
				get
				{
					return long.Parse(this.maxHp);
				}
			}

			/// <summary>
			/// Returns true when serverData is null or when level, hp, maxHp, icon or expiredAt
			/// differs. The string fields use ordinal Equals, so letter case matters.
			/// </summary>
			public bool CompareNotEqualTo(CoopQuestModel.RaidBoss.RaidStatus serverData)
			{
				if(serverData == null)
					return true;
				if(level != serverData.level)
					return true;
				if(!hp.Equals(serverData.hp))
					return true;
				if(!maxHp.Equals(serverData.maxHp))
					return true;
				if(!icon.Equals(serverData.icon))
					return true;
				if(!expiredAt.Equals(serverData.expiredAt))
					return true;
				return false;
			}
		}

		public class DestroyAct
		{
			public int level;
			public string asset = string.Empty;
			public string se = string.Empty;
			
			/// <summary>
			/// Returns true for a null argument. When both assets are null it returns false before
			/// level and se are checked. Otherwise, a null on one side only, a differing asset or a
			/// differing level reports a change, and se is then compared the same way.
			/// </summary>
			public bool CompareNotEqualTo(CoopQuestModel.RaidBoss.DestroyAct serverData)
			{
				if(serverData == null)
					return true;
				if(asset== null && serverData.asset == null)
					return false;
				if(asset == null ^ serverData.asset == null)
					return true;
				if(!asset.Equals(serverData.asset))
					return true;
				if(level!= serverData.level)
					return true;
				if(se== null && serverData.se == null)
					return false;
				if(se == null ^ serverData.se == null)
					return true;
				if(!se.Equals(serverData.se))
					return true;
				return false;
			}
		}
	
		public int locationId = -1;
		public RaidStatus status;
		public DestroyAct destroyAct;
		public string campaignImg = string.Empty;
	}
	
	/// <summary>
	/// Pairs a difficulty with its quest count; this is the entry type
	/// Mission.GetTotalQuestNumInDifficulty scans.
	/// </summary>
	public class CoopQuestCountMap
	{
		public int difficulty;
		public int num;
	}
	
	public class CoopCampaignBanner
	{
		public string imgPath;
		public string imgName;
		public string url;
		
		/// <summary>
		/// Concatenates NetworkManager.APP_HOST with the relative url without adding a separator.
		/// </summary>
		public string URL
		{
			get
			{
				return NetworkManager.APP_HOST + url;
			}
		}
		
		/// <summary>
		/// Tests imgName, the value WideImgPath is built from, rather than imgPath.
		/// </summary>
		public bool HasValidImgPath
		{
			get
			{
				return !string.IsNullOrEmpty(this.imgName);
			}
		}

		public string WideImgPath
		{
			get
			{
				return "TexturesDL/CoopQuest/CampaignBanner/Wide/" + this.imgName + ".png";
			}
		}
	}
	
	public class RaidReward
	{
		public string title;
		public string detail;
		public PresentModel.Param[] reward;
	}
}
