/*
 * Models the login bonus response: Param gathers login events, limited item groups, countdown and
 * campaign bonuses, roulette and stamp data. Nested types turn stored names into asset paths and
 * read indexed reward and effect arrays. LoginBonusInfo decodes reward values packed as
 * comma-separated text according to the reward type. CampaignLoginBonus indexes its reward list
 * from a one-based day, so day 1 reads entry 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログインボーナスリクエストのレスポンスのデータを定義
/// </summary>
public class DailyBonusModel : BaseModel
{
	public static string URL = "ajax/user/loginbonus";
	public DailyBonusModel.Param result = new DailyBonusModel.Param();

	[Serializable]
	public class Param
	{
		public int            totalDays;
		public int            presentNum;
		public List<DailyBonusModel.LoginEvent> loginEvents = new List<DailyBonusModel.LoginEvent>();
		public List<DailyBonusModel.LimitItemGroup> limitItemGroups = new List<DailyBonusModel.LimitItemGroup>();
		public DailyBonusModel.CountdownBonus countdownBonus;
		public int            totalLoginCount;	// 累計ログイン日数
		public RouletteModel.Param rouletteReward;
		public bool      noNewsFlag;
		public List<DailyBonusModel.CampaignLoginBonus> campaignBonusList;
		/// <summary>
		/// campaignBonus and campaignbonus refer to the same value; the property reads and writes
		/// the field.
		/// </summary>
		public DailyBonusModel.CampaignBonus campaignBonus { get{ return this.campaignbonus; } set{ this.campaignbonus = value; } }
		public DailyBonusModel.CampaignBonus campaignbonus;
		public AdvancedJobItemModel.Param advancedJobItemInfo = null;
		public EventLevelUpBonusInfo eventLevelUpBonusInfo;
		public BaseModel.FooterData footerData = null;
		/// <summary>
		/// loginStamp starts null, as do footerData and advancedJobItemInfo, so readers must check
		/// for null.
		/// </summary>
		[SerializeField]
		public LoginStampModel.Param loginStamp = null;
		public bool isShowTotalLoginCount = false;
	}
	
	public class CampaignBonus
	{
		public string campaignComment;
		public List<PresentModel.Param> getCampaignBonus = new List<PresentModel.Param>();
	}
	
	public class CountdownBonus
	{
		public int count;
		public string prefabName;
		public string eventName;
		public string seName;
		public string campaignComment;
		public List<PresentModel.Param> getCampaignBonus = new List<PresentModel.Param>();
	}
	
	public class CampaignLoginBonus
	{
		public string bgAsset;
		public string stampAsset;
		public string lastDayButtonAsset;
		public string campaignPeriod;
		public CampaignLoginBonus.RewardInfo[] rewardInfoList;
		public int day;
		public int[] effectAssets;
		public string[] seAssets;
		public string dialogBody;
		
		/// <summary>
		/// Converts the one-based day to a list index: day 3 gives 2, and day 0 gives -1.
		/// </summary>
		public int TodayRewardIndex
		{
			get
			{
				return this.day - 1;
			}
		}
				
		public bool IsDesignatedLastDayButtonTexture
		{
			get
			{
				return !string.IsNullOrEmpty(this.lastDayButtonAsset);
			}
		}
		
		/// <summary>
		/// Indexes rewardInfoList directly with no bounds check, so index must be below Days.
		/// </summary>
		public RewardInfo GetRewardInfo(int index)
		{
			return this.rewardInfoList[index];
		}
		
		/// <summary>
		/// effectAssets and seAssets are read by position: entry 0 for the reward effect and entry
		/// 1 for the stamp effect, so both need at least two entries.
		/// </summary>
		public int RewardEffectId
		{
			get
			{
				return this.effectAssets[0];
			}
		}
		
		public string RewardEffectSE
		{
			get
			{
				return this.seAssets[0];
			}
		}
		
		public int StampEffectId
		{
			get
			{
				return this.effectAssets[1];
			}
		}
		
		public string StampEffectSE
		{
			get
			{
				return this.seAssets[1];
			}
		}
		
		/// <summary>
		/// Days equals the number of reward entries.
		/// </summary>
		public int Days
		{
			get
			{
				return this.rewardInfoList.Length;
			}
		}
		
		public string BGAssetPath
		{
			get
			{
				return GetTextureAssetPath(this.bgAsset);
			}
		}
		
		public string StampAssetPath
		{
			get
			{
				return GetTextureAssetPath(this.stampAsset);
			}
		}
		
		public string LastDayButtonAssetPath
		{
			get
			{
				return GetTextureAssetPath(this.lastDayButtonAsset);
			}
		}
		
		/// <summary>
		/// Shared by the three asset path properties; puts the name in the CampaignLoginBonus
		/// texture folder with a .png suffix.
		/// </summary>
		private static string GetTextureAssetPath(string name)
		{
			return string.Format("TexturesDL/CampaignLoginBonus/{0}.png", name);
		}
				
		public class RewardInfo
		{
			public string caption;
			public bool isPrime;
			public int showIndex;
			public string optionalDescription;
			public CampaignLoginBonus.Param[] rewards;			
			
			/// <summary>
			/// Returns the reward at showIndex, which must be a valid index into rewards.
			/// </summary>
			public CampaignLoginBonus.Param GetShowReward()
			{
				return this.rewards[this.showIndex];
			}
		}

		public class Param : PresentModel.Param
		{
			public string texturePath;
		}
	}
	
	// ログインボーナス数情報クラス
	public class LoginBonusInfo
	{
		/// <summary>
		/// Card starts at 1 and the rest follow in order, so Gold is 2 and Item is 8; the type
		/// field stores these as int.
		/// </summary>
		public enum TypeIndex{
			Card = 1,
			Gold,
			Eather,
			Mate,
			Crystal,
			Weapon,
			Building,
			Item,
		}
		public int    type; // 報酬
		/// <summary>
		/// val packs an amount or ids as text, sometimes comma separated, and its layout depends on
		/// type.
		/// </summary>
		public string val = 0.ToString(); // 数量
		
		public TypeIndex BonusType {
			get {
				return (TypeIndex)this.type;
			}
			set {
				this.type = (int)value;
			}
		}
		
		/// <summary>
		/// 数量
		/// </summary>
		public int Num {
			get {
				// Card, Weapon and Building always count as 1. Item reads the second comma field,
				// so "10,5" gives 5. Other types parse the whole val, so "500" gives 500. Any
				// parse failure falls back to 1.
				switch(this.BonusType)
				{
				case TypeIndex.Card:
				case TypeIndex.Weapon:
				case TypeIndex.Building:
					break;
				case TypeIndex.Item:
					int buildingNum = 0;
					string[] sep = val.Split(',');
					if(sep.Length > 1 && int.TryParse(sep[1], out buildingNum))
					{
						return buildingNum;
					}
					break;
				default:
					int amount = 0;
					if (int.TryParse(val, out amount)) {
						return amount;
					}
					break;
				}
				return 1;
			}
		}
		/// <summary>
		/// For Card, returns the first comma field of val as the id, so "301,2" gives 301; other
		/// types or unparsable text give -1.
		/// </summary>
		public int cId {
			get {
				switch(this.BonusType)
				{
				case TypeIndex.Card:
					var ids = val.Split(',');
					int id = 0;
					if(int.TryParse(ids[0], out id))
					{
						return id;
					}
					break;
				}
				return -1;
			}
		}
		/// <summary>
		/// For Weapon, parses the whole val as the id; any other type or failed parse gives -1.
		/// </summary>
		public int wId {
			get {
				switch(this.BonusType)
				{
				case TypeIndex.Weapon:
					int weaponId = 0;
					if(int.TryParse(val, out weaponId))
					{
						return weaponId;
					}
					break;
				}
				return -1;
			}
		}
		/// <summary>
		/// For Item, the first comma field is the id, which pairs with the count Num reads from the
		/// second field; otherwise -1.
		/// </summary>
		public int iId {
			get {
				switch(this.BonusType)
				{
				case TypeIndex.Item:
					var ids = val.Split(',');
					int id = 0;
					if(int.TryParse(ids[0], out id))
					{
						return id;
					}
					break;
				}
				return -1;
			}
		}
		
		/// <summary>
		/// For Building, returns the second comma field as text; a missing field or another type
		/// gives string.Empty.
		/// </summary>
		public string buildingModelId {
			get {
				switch(this.BonusType)
				{
				case TypeIndex.Building:
					var ids = val.Split(',');
					if(ids.Length > 1)
					{
						return ids[1];
					}
					break;
				}
				return string.Empty;
			}
		}
	}
	/// <summary>
	/// Adds a display name to the decoded bonus info.
	/// </summary>
	public class GetBonus : LoginBonusInfo
	{
		public string name = string.Empty;
	}
	/// <summary>
	/// ログイン演出情報
	/// </summary>
	public class LoginEvent
	{
		/// <summary>
		/// sceneType stores these values as an int; None is 0.
		/// </summary>
		public enum SceneType
		{
			None,  // どこでも発動
			RuneDriver,
		}
		
		public int sceneType;
		public string prefabName; // プレハブ名
		public string seName; // 複数定義した場合は「|」区切りで受取る
		public string message; // 演出文
		public string action;//ポップアップ情報

		
		public LoginEvent ()
		{
		}

		/// <summary>
		/// Splits seName on '|' and replaces each part with its sound asset path from
		/// AssetModel.Sound, keeping order; two names give two paths.
		/// </summary>
		public string[] GetSeNameList()
		{
			string[] names = this.seName.Split ('|');
			for (int index = 0; index < names.Length; index++) 
			{
				string seName = names[index];
				names [index] = AssetModel.Sound.GetAssetPath(seName);
			}
			return names;
		}

		/// <summary>
		/// The instance overload forwards prefabName to the static path builder.
		/// </summary>
		public string GetAssetPath()
		{
			return GetAssetPath(this.prefabName);
		}
		
		public static string GetAssetPath(string name)
		{
			return string.Format("OutGame/LoginEvent/Prefabs/{0}.prefab", name);
		}
	}
	
	/// <summary>
	/// 期間限定武器アイテムグループ
	/// </summary>
	public class LimitItemGroup
	{
		public int   type;
		public string cName;
		public int   cGroup;
		public List<ItemInfo> items = new List<ItemInfo>();
		
		public int gachaType;
		public int gachaId;
		
		/// <summary>
		/// The constructor sets type to 8, cGroup to 1, cName to empty and both gacha values to 0.
		/// </summary>
		public LimitItemGroup()
		{
			this.type   = 8;
			this.cName  = string.Empty;
			this.cGroup = 1;
			this.items  = null;
			this.gachaType = 0;
			this.gachaId = 0;
		}
	}
	        
	public class ItemInfo
	{
		public int  id;
	}
}
