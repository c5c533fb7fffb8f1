using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Data the whole game shares: the player's data from the server (cards, weapons, items, decks),
/// the tutorial state, the area, location and quest being played, the options and the data saved on
/// the device, and the master tables the battle reads.
/// </summary>
public partial class GlobalDataManager : Singleton<GlobalDataManager>
{
	public const float Epsilon = 0.0001f;

	public const string APPARGKEY_FRIENDLINK = "friendlink";
	public const string APPARGKEY_INVITETOMULTI = "invitetomulti";

	public static string NotificationUrl_News { get { return GetNotificationUrl("news"); } }
	public static string NotificationUrl_important_News { get { return GetNotificationUrl("news/important"); } }
	public static string NotificationUrl_Help { get { return GetNotificationUrl("help"); } }
	public static string NotificationUrl_GalleryHelp { get { return GetNotificationUrl("help/gallery"); } }
	public static string NotificationUrl_ExSoulBoardHelp { get { return GetNotificationUrl("help/exsoulboard"); } }
	public static string NotificationUrl_Agreement_Play { get { return GetNotificationUrl("agreement/play"); } }
	public static string NotificationUrl_Agreement_Privacy { get { return GetNotificationUrl("agreement/privacy"); } }
	public static string NotificationUrl_Agreement_Present { get { return GetNotificationUrl("agreement/present"); } }

	/// <summary>Set once the download folder of older versions has been cleared in this run.</summary>
	public static bool IsOldCacheRemoved;

	// Card ids of the character whose bullets keep their own skill id.
	private static readonly int[] BERUMERU_CARD_IDS = { 1101 };

	/// <summary>A page of the notification site.</summary>
	public static string GetNotificationUrl(string page)
	{
		if (string.IsNullOrEmpty(page))
		{
			return NetworkManager.APP_HOST + "notification/";
		}
		if (page.StartsWith("http://") || page.StartsWith("https://"))
		{
			return page;
		}
		return NetworkManager.APP_HOST + "notification/" + page.TrimStart('/');
	}

	public static bool IsBerumeru(CardModel.Param card)
	{
		return card != null && Array.IndexOf(BERUMERU_CARD_IDS, card.cId) >= 0;
	}

	// ---- player and session ----

	public PlayerModel.Param m_Player = new PlayerModel.Param();
	public Tutorial m_Tutorial = new Tutorial();
	public ConfigModel.Param m_Config = ConfigModel.Param.Load();
	public CommonSaveData m_CommonSaveData = CommonSaveData.Load();
	public Account m_Account = new Account();
	public EnvironmentData m_Environment = new EnvironmentData();
	public ServerTimer m_TimerKr = new ServerTimer();
	/// <summary>The device has signed up once (kept on the device).</summary>
	public bool m_AlreadyRegistered
	{
		get { return m_CommonSaveData.alreadyRegistered; }
		set { m_CommonSaveData.alreadyRegistered = value; m_CommonSaveData.Save(); }
	}
	public bool m_IsResetUser;
	public Dictionary<string, string> m_AppArgKeys = new Dictionary<string, string>();

	// ---- where the player is ----

	public AreaModel.Param m_CurrentArea;
	public LocationModel.Param m_CurrentLocation;
	public QuestModel.Param m_CurrentQuest;
	public QuestEventListModel.Param m_CurrentEvent = new QuestEventListModel.Param();
	public QuestGenerateModel.Param m_CurrentGeneratedQuest;
	public TownModel.BasementType m_CurrentBasementType = TownModel.BasementType.Unknown;
	/// <summary>The helper chosen for the quest; its unit is the helper that joins the battle (m_Helper).</summary>
	public HelperInfo m_HelperInfo
	{
		get { return m_ChosenHelper; }
		set { m_ChosenHelper = value; m_Helper = value != null ? value.Unit : null; }
	}
	private HelperInfo m_ChosenHelper;
	public List<HelperInfo> m_HelperInfos = new List<HelperInfo>();
	public UnitModel.Param m_Helper;
	public HelperMonsterInfo m_HelperMonsterInfo;
	public AreaResetInfoModel.Param m_AreaResetInfo;
	public int m_ChangeAreaId;
	public int m_NewsTransitionLocationId;
	public int m_RuneMemoryLocationId;
	public int nextNormalAreaId;
	public int CoopStartQuestId;
	public int CoopLocationId;
	public int LocationListCategory;
	public Vector3 changeFirstSetTownCameraPos;

	// ---- flags the screens pass to each other ----

	public bool m_NeedReloadAreaList;
	public bool m_IsReopenLocation;
	public bool IsNeedRefleshAreaChache;
	public bool IsEventQuestReload;
	public bool IsCoopQuestReload;
	public bool IsDuringLocationWarpEffect;
	public bool IsSwitchBtnFlag;
	public bool IsChangeTheme;
	public bool IsRuneDriverStartAreaInfoView;
	public bool IsInnCharaForceUpdate;
	public bool IsFavoriteFriendOpen;
	public bool IsDispNewOnQuestButton;
	public bool IsDispNewOnPortalButton;
	public bool ShowWebviewShopItemKr;
	public bool isNeedReloadTownTypeArea;
	public bool isInnWeapon;
	public bool isInnOpenEdit;
	public bool isExploreQuest;

	// ---- what the server opened ----

	public bool isWeaponCombineOpen;
	public bool isEnableLowMultiMode;
	public bool isEnableFollowMatch;
	public bool isMA;
	public bool isExploreOpen;
	/// <summary>The area's mission button shows while the player has a town mission (the event's bingo).</summary>
	public bool isShowTownMissionShortCut { get { return m_Player.status.hasTownMission == 1; } }
	public bool dummyOpen;
	public bool hasNewRuneMemory;
	public int crystalPerSecondsExplore = 60;
	public string titleBgm = string.Empty;
	public int m_byteShowPopup;
	public int m_loadStartupParallelNum;
	public int sendLogInterval;
	public List<int> sendLogTargets = new List<int>();
	public BaseModel.FooterData m_FooterData = new BaseModel.FooterData();
	public BaseModel.MonsterBookData monsterBookData = new BaseModel.MonsterBookData();
	public List<BaseModel.TipsGroup> m_spTipsGroups;
	public LoginEventData LoginEventInOtherSceneData;

	/// <summary>A login event waits for its scene (set when the area screen should move there).</summary>
	public bool IsNeedLoginEventInOtherScene
	{
		get { return LoginEventInOtherSceneData != null; }
	}
	public EventLevelUpBonusInfo m_EventLevelUpBonusInfo;
	public List<int> m_MutualFollowRequestUserIds = new List<int>();
	public List<int> m_InviteToMultiUserIds = new List<int>();
	public List<int> m_RandomDropRewardIds = new List<int>();

	// ---- share house ----

	public ShareHouseStatusModel.Param ShareHouseStatus;
	public event Action OnChangeSharehouseStatus;

	// ---- master tables ----

	public TownMasterModel.Param townMaster = new TownMasterModel.Param();
	public TribeMasterModel.Param m_TribeMaster = new TribeMasterModel.Param();
	public Dictionary<int, BuildingModel.Param> buildingMaster = new Dictionary<int, BuildingModel.Param>();
	public MasterTable m_PassiveSkillGroupMaster = new MasterTable("Data/passive_skill_group");
	public MasterTable m_RaceNameMaster = new MasterTable("Data/race_name");
	public MasterTable m_RaceKillerMaster = new MasterTable("Data/race_killer");
	public List<ProjectileWeapon> projectileWeapons = new List<ProjectileWeapon>();
	public PlacementObjectData[][] placementObjectDatas = new PlacementObjectData[0][];
	public Dictionary<string, StageEnvironmentData> m_StageEnvironments = new Dictionary<string, StageEnvironmentData>();

	// ---- asset versions ----

	public Dictionary<string, BaseModel.AssetVersionInfo> m_AssetVersions = new Dictionary<string, BaseModel.AssetVersionInfo>();
	public AssetVersionCheck assetVersionCheck = new AssetVersionCheck();

	private DateTime m_ServerTime = DateTime.Now;
	private float m_ServerTimeAt;

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>Forgets everything of the signed-in player (back to the title).</summary>
	public void SoftReset()
	{
		m_Player = new PlayerModel.Param();
		m_Tutorial = new Tutorial();
		m_CurrentArea = null;
		m_CurrentLocation = null;
		m_CurrentQuest = null;
		m_CurrentEvent = new QuestEventListModel.Param();
		m_CurrentGeneratedQuest = null;
		ResetHelperInfo();
		ShareHouseStatus = null;
		m_FooterData = new BaseModel.FooterData();
		monsterBookData = new BaseModel.MonsterBookData();
	}

	public void ResetHelperInfo()
	{
		m_HelperInfo = null;
		m_Helper = null;
		m_HelperMonsterInfo = null;
	}

	public bool IsSpecialDeckBattle()
	{
		return m_CurrentQuest != null && m_CurrentQuest.IsSpecialDeck;
	}

	public bool IsExploreTutorialClear()
	{
		return m_CommonSaveData.read.IsTutorial("explore");
	}

	public bool IsValidMutualFollow()
	{
		return m_MutualFollowRequestUserIds.Count > 0;
	}

	public bool IsValidInviteToMulti()
	{
		return m_InviteToMultiUserIds.Count > 0;
	}

	public bool IsRandomDropRewardsDataExist()
	{
		return m_RandomDropRewardIds.Count > 0;
	}

	public void SetEventLevelUpBonusInfo(EventLevelUpBonusInfo info)
	{
		m_EventLevelUpBonusInfo = info;
	}

	public void SetSharehouseStatus(ShareHouseStatusModel.Param status)
	{
		ShareHouseStatus = status;
		if (OnChangeSharehouseStatus != null)
		{
			OnChangeSharehouseStatus();
		}
	}

	/// <summary>Keeps the screen awake (false) or lets it sleep after the given seconds (true).</summary>
	public void SetSleepTimeOutEnable(bool enable, float seconds)
	{
		Screen.sleepTimeout = enable ? (int)seconds : SleepTimeout.NeverSleep;
	}

	public Color GetDefaultColor(ColorType type)
	{
		switch (type)
		{
			case ColorType.EnemyHp:
				return new Color(1f, 0.2f, 0.2f, 1f);
			case ColorType.PlayerHp:
				return new Color(0.2f, 1f, 0.3f, 1f);
			default:
				return Color.white;
		}
	}

	// ---- server time ----

	/// <summary>Takes the server's clock ("yyyy-MM-dd HH:mm:ss") from a reply.</summary>
	public void SetServerTime(string serverDate)
	{
		DateTime time;
		if (DateTime.TryParse(serverDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
		{
			m_ServerTime = time;
			m_ServerTimeAt = Time.realtimeSinceStartup;
		}
	}

	public DateTime GetServerTime()
	{
		return m_ServerTime.AddSeconds(Time.realtimeSinceStartup - m_ServerTimeAt);
	}

	public DateTime GetTownMissionClearExpireDate()
	{
		return ParseDate(m_CommonSaveData.townMissionClearExpire);
	}

	public DateTime GetTownMissionNewExpireDate()
	{
		return ParseDate(m_CommonSaveData.townMissionNewExpire);
	}

	private static DateTime ParseDate(string text)
	{
		DateTime date;
		if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
		{
			return date;
		}
		return DateTime.MinValue;
	}

	// ---- footer ----

	public BaseModel.FooterBanner GetFooterBannerData(int iconType)
	{
		if (m_FooterData == null || m_FooterData.footerBannerData == null)
		{
			return null;
		}
		return m_FooterData.footerBannerData.Find(b => b.icon_type == iconType);
	}

	public List<BaseModel.FooterBanner> GetFooterSubBannerDatas(int iconType)
	{
		if (m_FooterData == null || m_FooterData.footerSubBannerData == null)
		{
			return new List<BaseModel.FooterBanner>();
		}
		return m_FooterData.footerSubBannerData.FindAll(b => b.icon_type == iconType);
	}

	public string GetFooterBannerImageFileName(int iconType)
	{
		BaseModel.FooterBanner banner = GetFooterBannerData(iconType);
		return banner == null ? string.Empty : banner.GetImagePath();
	}

	// ---- in-game keys ----

	/// <summary>The quest's token pair is kept on the device so that a broken-off quest can be resumed, then dropped from memory.</summary>
	public void SaveAndClearInGameKey()
	{
		if (m_CurrentGeneratedQuest != null)
		{
			m_CommonSaveData.lastQuestToken = m_CurrentGeneratedQuest.qt;
			m_CommonSaveData.Save();
		}
	}

	// ---- cache ----

	public void ClearCache(bool keepSaveData)
	{
		if (Directory.Exists(NetworkManager.CacheDirectory))
		{
			Directory.Delete(NetworkManager.CacheDirectory, true);
		}
		if (!keepSaveData)
		{
			m_AssetVersions.Clear();
		}
	}

	public void ClearOldCache()
	{
		if (NetworkManager.HasOldCacheDirectory)
		{
			Directory.Delete(NetworkManager.OldCacheDirectory, true);
		}
	}

	/// <summary>Takes the asset versions a reply carries; a changed version drops the cached copy.</summary>
	public void UpdateAssetVersionInfos(List<BaseModel.AssetVersionInfo> infos)
	{
		foreach (BaseModel.AssetVersionInfo info in infos)
		{
			BaseModel.AssetVersionInfo old;
			if (m_AssetVersions.TryGetValue(info.name, out old) && old.version != info.version)
			{
				NetworkManager.RemoveCache(info.name);
			}
			m_AssetVersions[info.name] = info;
		}
	}

	/// <summary>Drops the cached bundles whose version the server raised, then calls onComplete.</summary>
	public void UpdateAssetBundleVersionRequest(Action onComplete)
	{
		foreach (BaseModel.AssetVersionInfo info in m_AssetVersions.Values)
		{
			if (info.version > m_CommonSaveData.GetAssetVersion(info.name))
			{
				NetworkManager.RemoveCache(info.name);
				m_CommonSaveData.SetAssetVersion(info.name, info.version);
			}
		}
		m_CommonSaveData.Save();
		if (onComplete != null)
		{
			onComplete();
		}
	}

	// ---- master tables ----

	public IEnumerator LoadPassiveSkillGroupMaster()
	{
		m_PassiveSkillGroupMaster.Load();
		yield break;
	}

	public void ClearPassiveSkillGroupMaster()
	{
		m_PassiveSkillGroupMaster.Clear();
	}

	public IEnumerator LoadRaceNameMaster()
	{
		m_RaceNameMaster.Load();
		yield break;
	}

	public void ClearRaceNameMaster()
	{
		m_RaceNameMaster.Clear();
	}

	public IEnumerator LoadRaceKillerMaster()
	{
		m_RaceKillerMaster.Load();
		yield break;
	}

	public IEnumerator LoadProjectileWeaponData()
	{
		if (projectileWeapons.Count == 0)
		{
			projectileWeapons = LoadJson<List<ProjectileWeapon>>("Data/projectile_weapon") ?? new List<ProjectileWeapon>();
		}
		yield break;
	}

	/// <summary>Placement objects are listed by type id: class id (type id / 10000) then subtype (type id % 10000).</summary>
	public IEnumerator LoadPlacementObjectData()
	{
		if (placementObjectDatas.Length == 0)
		{
			List<PlacementObjectData> list = LoadJson<List<PlacementObjectData>>("Data/placement_object") ?? new List<PlacementObjectData>();
			int classCount = list.Count == 0 ? 0 : list.Max(d => d.typeId / 10000) + 1;
			var table = new PlacementObjectData[classCount][];
			foreach (var group in list.GroupBy(d => d.typeId / 10000))
			{
				var subtypes = new PlacementObjectData[group.Max(d => d.typeId % 10000) + 1];
				foreach (PlacementObjectData d in group)
				{
					subtypes[d.typeId % 10000] = d;
				}
				table[group.Key] = subtypes;
			}
			placementObjectDatas = table;
		}
		yield break;
	}

	public PlacementObjectData GetPlacementObjectData(int typeId)
	{
		int classId = typeId / 10000;
		int subtypeId = typeId % 10000;
		if (classId < 0 || classId >= placementObjectDatas.Length || placementObjectDatas[classId] == null)
		{
			return null;
		}
		PlacementObjectData[] subtypes = placementObjectDatas[classId];
		return subtypeId >= 0 && subtypeId < subtypes.Length ? subtypes[subtypeId] : null;
	}

	public IEnumerator LoadStageEnvironmentData()
	{
		if (m_StageEnvironments.Count == 0)
		{
			List<StageEnvironmentData> list = LoadJson<List<StageEnvironmentData>>("Data/stage_environment") ?? new List<StageEnvironmentData>();
			foreach (StageEnvironmentData d in list)
			{
				m_StageEnvironments[d.name] = d;
			}
		}
		yield break;
	}

	private static T LoadJson<T>(string path) where T : class
	{
		TextAsset text = Resources.Load<TextAsset>(path);
		return text == null ? null : JsonConvert.DeserializeObject<T>(text.text);
	}

	// ---- nested data ----

	public enum ColorType
	{
		EnemyHp,
		PlayerHp,
	}

	public class Account
	{
		public string token = string.Empty;
		public string userHash = string.Empty;
		public string userIdHash = string.Empty;
	}

	public class EnvironmentData
	{
		public DefaultWeaponModel.Param defaultWeapons = new DefaultWeaponModel.Param();
	}

	public class LoginEventData
	{
		public int sceneType;
	}

	/// <summary>Clock of the server's unix time, for the login slot's countdowns.</summary>
	public class ServerTimer
	{
		private long m_ServerUnixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		private float m_SetAt = Time.realtimeSinceStartup;

		public void SetServerTime(int unixTime)
		{
			m_ServerUnixTime = unixTime;
			m_SetAt = Time.realtimeSinceStartup;
		}

		public long Now
		{
			get { return m_ServerUnixTime + (long)(Time.realtimeSinceStartup - m_SetAt); }
		}

		/// <summary>Time left until the given unix time (negative when it has passed).</summary>
		public TimeSpan GetRemainingTime(string unixTime)
		{
			long at;
			if (!long.TryParse(unixTime, out at))
			{
				return TimeSpan.Zero;
			}
			return TimeSpan.FromSeconds(at - Now);
		}
	}

	/// <summary>A master table read from a data file: id to name.</summary>
	public class MasterTable
	{
		public bool initilaized;
		public Dictionary<int, string> names = new Dictionary<int, string>();
		private readonly string m_Path;

		public MasterTable(string path)
		{
			m_Path = path;
		}

		public void Load()
		{
			if (initilaized)
			{
				return;
			}
			names = LoadJson<Dictionary<int, string>>(m_Path) ?? new Dictionary<int, string>();
			initilaized = true;
		}

		public void Clear()
		{
			names.Clear();
			initilaized = false;
		}

		public string Get(int id)
		{
			string name;
			return names.TryGetValue(id, out name) ? name : string.Empty;
		}
	}

	public class PlacementObjectData
	{
		public int typeId;
		public string name;
		public string script;
	}

	public class StageEnvironmentData
	{
		public string name;
		public float[] fogColor;
		public float fogStart;
		public float fogEnd;
	}

	/// <summary>A weapon that shoots bullets, and the sub bullets each shot spawns.</summary>
	public class ProjectileWeapon
	{
		public class Bullet
		{
			public int BulletId;
			public int AttackNo;
			public int Count = 1;
			public float Interval;
			public float WaitTime;
			public float Speed;
			public Vector3 Offset;
			/// <summary>Extra yaw (degrees) of the sub bullet.</summary>
			public float Rotate;
			public bool IsRotDepentOnMainBullet;
		}

		public int burretId;
		public string scriptName;
		public float lifeTime;
		public int burstEffectId;
		public float burstRange;
		public List<Bullet> bullets = new List<Bullet>();
		public List<int> effectIds = new List<int>();
		/// <summary>Sounds the weapon's shots play, to load before the quest.</summary>
		public List<string> seNames = new List<string>();

		public void GetSeNameList(List<string> o_seNameList)
		{
			foreach (var se in seNames)
			{
				if (!o_seNameList.Contains(se)) o_seNameList.Add(se);
			}
		}

		/// <summary>Adds the bullet prefabs the weapon shoots: its own bullet and each sub bullet.</summary>
		public void GetBulletPrefabIds(List<int> o_prefabIds)
		{
			if (!o_prefabIds.Contains(burretId)) o_prefabIds.Add(burretId);
			foreach (var b in bullets)
			{
				if (!o_prefabIds.Contains(b.BulletId)) o_prefabIds.Add(b.BulletId);
			}
		}

		/// <summary>Effects the weapon's bullets and burst use, to load before the quest.</summary>
		public List<int> GetEffectIds()
		{
			var ids = new List<int>(effectIds);
			if (burstEffectId > 0)
			{
				ids.Add(burstEffectId);
			}
			return ids;
		}
	}

	/// <summary>Checks the asset versions before a scene that needs downloads.</summary>
	public class AssetVersionCheck
	{
		public IEnumerator CheckVersionStartupDownloadBundles(MonoBehaviour owner, Action<bool> onComplete)
		{
			bool ok = false;
			bool done = false;
			Singleton<NetworkManager>.I.Request<AssetBundleVersionModel>(AssetBundleVersionModel.URL, ret =>
			{
				ok = ret.Error == App.Network.Error.None;
				done = true;
			});
			while (!done)
			{
				yield return null;
			}
			if (ok)
			{
				Singleton<GlobalDataManager>.I.UpdateAssetBundleVersionRequest(null);
			}
			if (onComplete != null)
			{
				onComplete(ok);
			}
		}
	}
}
