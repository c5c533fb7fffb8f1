/*
 * Wraps the location info call. Param is the server's data for one location, mostly raw ints used
 * as on/off flags plus asset names. The model's properties read the help, banner, campaign stamp,
 * prefab and background data from that result. Optional parts (move target, dialogs, share house
 * rank, score attack display, web view button) are nested types that stay null when the server
 * sends none. The Get...Path methods build resource paths, falling back to names made from the
 * location id, or to default names, when a name is empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A location of an area map: where it leads (quests, another area, a scene, a dialog), whether it
/// is locked, and the images its screens use. An instance stands for one location in the co-op
/// portal's quest detail.
/// </summary>
public class LocationModel : BaseModel
{
	public static string URL = "ajax/location/info";

	public Param result = new Param();

	public string HelpURL
	{
		get { return result.helpUrl; }
	}

	public string HelpIconName
	{
		get { return result.helpIconName; }
	}

	public string GetHelpIconImagePath()
	{
		// No fallback: an empty helpIconName gives the bare folder path.
		return "Textures/LocationHelp/" + result.helpIconName;
	}

	public string BannerImagePath
	{
		// Found by location id alone, so id 12 gives banner_12.
		get { return "Textures/LocationBanner/banner_" + result.locationId; }
	}

	/// <summary>Campaign stamp drawn without an offset on the banner; empty when there is none.</summary>
	public string NoOffsetCampaignStampPath
	{
		get { return string.IsNullOrEmpty(result.campaignStampName) ? string.Empty : "Textures/CampaignStamp/" + result.campaignStampName; }
	}

	public string LocationPrefabPath
	{
		get { return result.GetPrefabAssetPath(); }
	}

	public List<string> LocationBGPaths
	{
		// A new one-element list is built on every call.
		get { return new List<string> { result.GetImageAssetPath() }; }
	}

	/// <summary>Event points the player holds at an event location.</summary>
	[Serializable]
	public class EventStatusParam
	{
		public int locationId;
		public int point;
		public int ticket;
	}

	/// <summary>The trade shop an event location opens.</summary>
	[Serializable]
	public class EventTradeShop
	{
		public int shopId;
		public string name = string.Empty;
		public string img = string.Empty;
	}

	[Serializable]
	public class Param
	{
		public enum LocationEffectType
		{
			None = 0,
			WarpEffect = 1,
		}

		/// <summary>Where a location that changes scene sends the player.</summary>
		[Serializable]
		public class MoveInfo
		{
			public int sceneId;
			/// <summary>1: id is a quest id, 2: id is a location id.</summary>
			public int type;
			public int id;
		}

		[Serializable]
		public class DialogInfo
		{
			public string title = string.Empty;
			public string message = string.Empty;
		}

		/// <summary>A dialog the location opens instead of a quest list, built from local data.</summary>
		[Serializable]
		public class LocationDialogParam
		{
			[Serializable]
			public class BaseInfo
			{
				public string AssetName = string.Empty;
				public string TouchOpenAssetName = string.Empty;
				public Dictionary<string, string> values = new Dictionary<string, string>();

				public int GetInt(string key, int defaultValue)
				{
					string text;
					int n;
					// The default comes back when the key is missing or its text is not an
					// integer. With values {"n": "12"}, GetInt("n", 0) is 12, and "abc" gives 0.
					if (values.TryGetValue(key, out text) && int.TryParse(text, out n))
					{
						return n;
					}
					return defaultValue;
				}
			}

			public int locationId;
			public BaseInfo baseInfo = new BaseInfo();

			public bool IsValid()
			{
				// baseInfo can be null when the JSON sets it so, and a location id of 0 or below
				// also counts as no dialog.
				return locationId > 0 && baseInfo != null;
			}
		}

		[Serializable]
		public class SharehouseRankInfo
		{
			public int rank;
			public string assetName = string.Empty;

			public string GetAssetPath()
			{
				// An empty asset name falls back to the default event point prefab.
				return "UI/Prefabs/ShareHouse/" + (string.IsNullOrEmpty(assetName) ? "UI_ShareHouseLocationEventPoint" : assetName);
			}
		}

		/// <summary>How the score attack progress of the location is shown.</summary>
		[Serializable]
		public class ScoreAttackProgressUI
		{
			public int newsLink;
			public List<int> displayModes = new List<int>();

			public bool IsDisplayAsNewsLink()
			{
				// Only the value 1 counts; any other number is off.
				return newsLink == 1;
			}

			public bool IsDisplayMode(int mode)
			{
				return displayModes.Contains(mode);
			}
		}

		[Serializable]
		public class WebviewButton
		{
			public string prefab = string.Empty;
			public string url = string.Empty;
			public bool shouldDisplayNew;
		}

		public int locationId;
		public int areaId;
		public string name = string.Empty;
		public string code = string.Empty;
		public int questType;
		public string iconName = string.Empty;
		public string imgName = string.Empty;
		public string prefabName = string.Empty;
		public string designAtlasName = string.Empty;
		public string questListBgName = string.Empty;
		public string separatorName = string.Empty;
		public string talkItemAtlasName = string.Empty;
		public string questListTitleBG = string.Empty;
		public string questListTitleColor = string.Empty;
		public string newsUrl = string.Empty;
		public string helpUrl = string.Empty;
		public string helpIconName = string.Empty;
		public string campaignStampName = string.Empty;
		/// <summary>
		/// isLock is a real bool, unlike the int flags around it.
		/// </summary>
		public bool isLock;
		public int secret;
		public int lockBpLv;
		public string lockBpName = string.Empty;
		public string notTouchableMsg = string.Empty;
		public int notTouchable;
		public int warpId;
		public int warpMode;
		public int areaChange;
		public int modeChange;
		public int changeScene;
		public int locationDialog;
		public int challengeDungeon;
		public int boardQuest;
		public int coopFlag;
		public int eventBgImage;
		public int changeTitleBG;
		public int effectBeforeOnLocation;
		public int eventListId;
		public int locationEffectType;
		public bool isBeginningOpenGroup;
		public MoveInfo moveInfo = new MoveInfo();
		/// <summary>
		/// These nested objects have no initializer, so they stay null when absent from the data.
		/// The Has and Exists properties below test that for two of them.
		/// </summary>
		public DialogInfo dialogInfo;
		public LocationDialogParam locationDialogParam;
		public SharehouseRankInfo SharehouseRank;
		public ScoreAttackProgressUI scoreAttackProgressUI;
		public WebviewButton webviewButton;
		public LocationAdditionalInfo additionalInfo;

		/// <summary>
		/// Each int flag is on only when it is exactly 1; 0, 2 or -1 all read as off.
		/// </summary>
		public bool IsAreaChange { get { return areaChange == 1; } }
		public bool IsModeChange { get { return modeChange == 1; } }
		public bool IsChangeScene { get { return changeScene == 1; } }
		public bool IsChallengeDungeon { get { return challengeDungeon == 1; } }
		public bool IsBoardQuest { get { return boardQuest == 1; } }
		public bool IsExistDesignAtlas { get { return !string.IsNullOrEmpty(designAtlasName); } }
		public bool IsNeedChangeTitleBG { get { return changeTitleBG == 1; } }
		public bool HasEffectBeforeOnLocation { get { return effectBeforeOnLocation == 1; } }
		public bool HasShareHouseRank { get { return SharehouseRank != null; } }
		public bool ExistsScoreAttackProgress { get { return scoreAttackProgressUI != null; } }
		/// <summary>
		/// Any positive event list id makes it an event location; 0 or below does not.
		/// </summary>
		public bool IsEventLocation { get { return eventListId > 0; } }

		public bool IsLocationDialog() { return locationDialog == 1; }
		public bool IsNotTouchable() { return notTouchable == 1; }
		/// <summary>Shown as "???" until found.</summary>
		public bool IsSecret() { return secret == 1; }
		public bool IsHasCoopFlag() { return coopFlag == 1; }
		public bool IsEventBgImage() { return eventBgImage == 1; }

		// ---- assets ----

		public static string GetLocationImageAssetPath(string name) { return "Location/Image/" + name; }
		/// <summary>
		/// Example: location 12 with no imgName gives Location/Image/loc_12, and the prefab path
		/// below falls back the same way.
		/// </summary>
		public string GetImageAssetPath() { return GetLocationImageAssetPath(string.IsNullOrEmpty(imgName) ? "loc_" + locationId : imgName); }
		public string GetPrefabAssetPath() { return "Location/Prefab/" + (string.IsNullOrEmpty(prefabName) ? "loc_" + locationId : prefabName); }
		/// <summary>
		/// No fallback here: an empty designAtlasName leaves the bare folder path, and
		/// IsExistDesignAtlas tells whether a name is set.
		/// </summary>
		public string GetLocationDesignAtlasPath() { return "Atlas/Location/" + designAtlasName; }
		public string GetQuestListBgImagePath() { return "Location/QuestListBg/" + (string.IsNullOrEmpty(questListBgName) ? "bg_default" : questListBgName); }
		public string GetSeparatorImageAtlasPath() { return "Atlas/Location/separator_" + (string.IsNullOrEmpty(separatorName) ? "default" : separatorName); }
		/// <summary>
		/// The separator atlas and prefab share separatorName and the same "default" fallback.
		/// </summary>
		public string GetSeparatorPrefabPath() { return "Location/Separator/" + (string.IsNullOrEmpty(separatorName) ? "default" : separatorName); }
		public string GetTalkItemImageAtlasPath() { return "Atlas/Location/talk_" + (string.IsNullOrEmpty(talkItemAtlasName) ? "default" : talkItemAtlasName); }
	}
}
