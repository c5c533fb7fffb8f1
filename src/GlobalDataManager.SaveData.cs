/*
 * Holds two kinds of player state. Tutorial turns the server's step number into questions: At
 * checks for the running step, and From checks for features opened once a step is reached.
 * CommonSaveData is the whole device save, loaded from and written to one PlayerPrefs key as JSON.
 * Its helpers read and change lists and records in it, and most of them call Save right away, so
 * each change reaches disk at once.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public partial class GlobalDataManager
{
	/// <summary>
	/// The player's place in the tutorial: the server sends the step, each screen asks whether its
	/// part is running or already open.
	/// </summary>
	public class Tutorial
	{
		/// <summary>
		/// Members are compared by their numbers, so their order is the tutorial's order and must
		/// match the server's step values. A member inserted in the middle shifts every later step.
		/// </summary>
		public enum Step
		{
			FirstQuest = 0,
			Dream,
			AirisFirstMeet,
			LocationSelect,
			Quest,
			GoToWorld,
			Gacha,
			GachaCharaExec,
			GachaWeapon,
			Inn,
			UnitEnhance,
			Town,
			Portal,
			End,
		}

		public int step;

		private bool At(Step s) { return step == (int)s; }
		/// <summary>
		/// Example: at step Inn (9), IsEnableInn and IsEnableGacha are true, while
		/// IsEnableInnUnitEnhance (10) is still false.
		/// </summary>
		private bool From(Step s) { return step >= (int)s; }

		/// <summary>
		/// From End (13) on, no tutorial part is running.
		/// </summary>
		public bool IsTutorial() { return step < (int)Step.End; }

		public bool IsInGameFirstQuestTutorial() { return At(Step.FirstQuest); }
		/// <summary>
		/// True for every step after FirstQuest, End included.
		/// </summary>
		public bool IsQuest1stCleared() { return step > (int)Step.FirstQuest; }
		public bool IsQuestDream() { return At(Step.Dream); }
		public bool IsAirisFirstMeet() { return At(Step.AirisFirstMeet); }
		public bool IsLocationSelectTutorial() { return At(Step.LocationSelect); }
		public bool IsQuestTutorial() { return At(Step.Quest); }
		public bool IsGoToWorldTutorial() { return At(Step.GoToWorld); }
		/// <summary>
		/// True for all three gacha steps, 6 to 8; the step-specific checks below tell them apart.
		/// </summary>
		public bool IsGachaTutorial() { return At(Step.Gacha) || At(Step.GachaCharaExec) || At(Step.GachaWeapon); }
		public bool IsGachaCharaExecTutorial() { return At(Step.GachaCharaExec); }
		public bool IsGachaWeaponTutorial() { return At(Step.GachaWeapon); }
		public bool IsInnTutorial() { return At(Step.Inn); }
		public bool IsUnitEnahnaceTutorial() { return At(Step.UnitEnhance); }
		public bool IsTownTutorial() { return At(Step.Town); }
		public bool IsPortalTutorial() { return At(Step.Portal); }

		public bool IsEnableQuest() { return From(Step.LocationSelect); }
		public bool IsEnableQuestGenerate() { return From(Step.Quest); }
		public bool IsEnableWorld() { return From(Step.GoToWorld); }
		public bool IsEnableGacha() { return From(Step.Gacha); }
		public bool IsEnableGachaChara() { return From(Step.GachaCharaExec); }
		public bool IsEnableInn() { return From(Step.Inn); }
		public bool IsEnableInnDeckEdit() { return From(Step.Inn); }
		public bool IsEnableInnUnitEnhance() { return From(Step.UnitEnhance); }
		public bool IsEnableInnWeaponShop() { return From(Step.Inn); }
		public bool IsEnableInnWeaponChange() { return From(Step.Inn); }
		public bool IsEnableInnWeaponEnhance() { return From(Step.UnitEnhance); }
		public bool IsEnableInnWeaponEvolve() { return From(Step.UnitEnhance); }
		public bool IsEnableInnWeaponSell() { return From(Step.UnitEnhance); }
		/// <summary>
		/// Trades open only after the whole tutorial, unlike the other inn features.
		/// </summary>
		public bool IsEnableInnWeaponTrade() { return From(Step.End); }
		public bool IsEnableInnCardTrade() { return From(Step.End); }
		public bool IsEnableTown() { return From(Step.Town); }
		public bool IsEnablePortal() { return From(Step.Portal); }
	}

	/// <summary>What the game keeps on the device between runs (PlayerPrefs, as JSON).</summary>
	public class CommonSaveData
	{
		private const string PREFS_KEY = "CommonSaveData";
		/// <summary>
		/// One hour in seconds, used by IsCheckLoginBonusClock.
		/// </summary>
		private const int LOGIN_BONUS_CHECK_SECONDS = 60 * 60;

		/// <summary>Tutorial hints and talks already seen, and other read marks.</summary>
		public class ReadData
		{
			/// <summary>
			/// Each list holds keys of things shown once. IsDreamEnd reads the tutorials list for
			/// its key.
			/// </summary>
			public List<string> tutorials = new List<string>();
			public List<string> locationTalks = new List<string>();
			public string titleSkipVersionName = string.Empty;
			public int lastNewsId;

			public bool IsTutorial(string key) { return tutorials.Contains(key); }

			public void SetTutorial(string key)
			{
				// Each key is kept only once, and lookups walk the list.
				if (!tutorials.Contains(key))
				{
					tutorials.Add(key);
				}
			}

			public bool IsLocationTalk(string key) { return locationTalks.Contains(key); }

			public void SetLocationTalk(string key)
			{
				if (!locationTalks.Contains(key))
				{
					locationTalks.Add(key);
				}
			}
		}

		public class ShowParam
		{
			public int questFailedHint;
		}

		public class SortData
		{
			public ConfigModel.Param.SortTypeCharacter unitEditType;
			public ConfigModel.Param.SortOrder unitEditOrder;
			public ConfigModel.Param.SortTypeExBoard exboardType;
			public ConfigModel.Param.SortOrder exboardOrder;
		}

		public class FilterData
		{
			public List<ConfigModel.Param.FilterTypeCharacter> unitEditFilterTypes = new List<ConfigModel.Param.FilterTypeCharacter>();
		}

		/// <summary>A model on the area map that moved and has still to play its move.</summary>
		public class ModelPositionEvent
		{
			public int modelId;
			public int locationId;
			public int fromPosition;
			public int toPosition;
		}

		public class EventRecord
		{
			public int locationId;
			public int difficulty;
			public int groupId;
			public int groupCount;
		}

		public ReadData read = new ReadData();
		public ShowParam showParam = new ShowParam();
		public SortData sort_v2 = new SortData();
		public FilterData filter = new FilterData();
		public List<ModelPositionEvent> modelPositionEvents = new List<ModelPositionEvent>();

		public int lastLocationId;
		public int lastWarpId;
		public int lastWorldId;
		public int lastQuestDifficultyValue;
		public bool isLastQuestEvent;
		/// <summary>
		/// Defaults to true, and a save written without this field also loads as true.
		/// </summary>
		public bool enableLastEventResume = true;
		public bool m_lastIsAutoMode;
		public string lastQuestToken = string.Empty;
		public string townMissionClearExpire = string.Empty;
		public string townMissionNewExpire = string.Empty;
		public long lastLoginBonusCheck;
		public bool alreadyRegistered;

		public List<EventRecord> eventRecords = new List<EventRecord>();
		public List<int> eventLocationIdRecord = new List<int>();
		public List<int> didDispNewQuestIds = new List<int>();
		public List<int> didDispNewCoopQuestIds = new List<int>();
		public List<string> readedUrls = new List<string>();
		public List<int> illustGalleryOpeningBuildingIds = new List<int>();
		/// <summary>
		/// A name absent here reads as version 0 through GetAssetVersion.
		/// </summary>
		public Dictionary<string, int> assetVersions = new Dictionary<string, int>();
		public string presentBoxFilters = string.Empty;
		public string presentBoxHideFilters = string.Empty;
		public int presentBoxSortOrder;

		public static CommonSaveData Load()
		{
			string json = PlayerPrefs.GetString(PREFS_KEY, string.Empty);
			if (!string.IsNullOrEmpty(json))
			{
				try
				{
					// Bad JSON or a null result gives a fresh save with its defaults; other
					// exceptions propagate.
					CommonSaveData data = JsonConvert.DeserializeObject<CommonSaveData>(json);
					if (data != null)
					{
						return data;
					}
				}
				catch (JsonException)
				{
				}
			}
			return new CommonSaveData();
		}

		public void Save()
		{
			PlayerPrefs.SetString(PREFS_KEY, JsonConvert.SerializeObject(this));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Ignored by the serializer so the value is stored only once, under
		/// lastQuestDifficultyValue, which this property just casts.
		/// </summary>
		[JsonIgnore]
		public AreaModel.Param.Difficulty LastQuestDifficulty
		{
			get { return (AreaModel.Param.Difficulty)lastQuestDifficultyValue; }
			set { lastQuestDifficultyValue = (int)value; }
		}

		// ---- event locations ----

		private EventRecord GetEventRecord(int locationId)
		{
			// Looking up an unknown location creates and appends a zeroed record without saving,
			// so even the getters grow the list. The record is written with the next Save.
			EventRecord record = eventRecords.Find(r => r.locationId == locationId);
			if (record == null)
			{
				record = new EventRecord { locationId = locationId };
				eventRecords.Add(record);
			}
			return record;
		}

		public AreaModel.Param.Difficulty GetLastSelectEventDifficulty(int locationId)
		{
			// For a location never recorded, this is the difficulty whose value is 0.
			return (AreaModel.Param.Difficulty)GetEventRecord(locationId).difficulty;
		}

		public void SetLastSelectEventDifficulty(int locationId, AreaModel.Param.Difficulty difficulty)
		{
			GetEventRecord(locationId).difficulty = (int)difficulty;
			// Each setter here saves at once, writing the whole save to PlayerPrefs.
			Save();
		}

		public int GetLastSelectEventGroupId(int locationId)
		{
			return GetEventRecord(locationId).groupId;
		}

		public int GetEventGroupCount(int locationId)
		{
			return GetEventRecord(locationId).groupCount;
		}

		public void UpdateEventGroupCount(int locationId, int groupId, int count)
		{
			EventRecord record = GetEventRecord(locationId);
			record.groupId = groupId;
			record.groupCount = count;
			Save();
		}

		/// <summary>Most recently played event location first.</summary>
		public void InsertEventLocationIdRecord(int locationId)
		{
			// Removing first keeps each id only once: [5, 3, 8] with 3 inserted becomes [3, 5, 8].
			eventLocationIdRecord.Remove(locationId);
			eventLocationIdRecord.Insert(0, locationId);
			Save();
		}

		public int IndexOfEventLocationIdRecord(int locationId)
		{
			// Returns -1 for a location that was never recorded.
			return eventLocationIdRecord.IndexOf(locationId);
		}

		// ---- new marks ----

		/// <summary>A quest is new until the list it is in has been shown with it.</summary>
		public bool IsCheckQuestNew(QuestModel.Param quest, List<QuestModel.Param> quests)
		{
			// A quest is new only while the server marks it New and its id is not yet in
			// didDispNewQuestIds; AddUserDidDispNewQuestList adds the id there.
			return quest.QuestStatus == QuestModel.Param.Status.New && !didDispNewQuestIds.Contains(quest.questId);
		}

		public void AddUserDidDispNewQuestList(QuestModel.Param quest)
		{
			if (!didDispNewQuestIds.Contains(quest.questId))
			{
				didDispNewQuestIds.Add(quest.questId);
				Save();
			}
		}

		public void AddUserDidDispNewCoopQuestList(CoopQuestModel.Quest quest)
		{
			if (!didDispNewCoopQuestIds.Contains(quest.questId))
			{
				didDispNewCoopQuestIds.Add(quest.questId);
				Save();
			}
		}

		public bool IsReadedUrl(string url) { return readedUrls.Contains(url); }

		public void AddReadedUrl(string url)
		{
			if (!readedUrls.Contains(url))
			{
				readedUrls.Add(url);
				Save();
			}
		}

		public bool IsCheckIllustGalleryOpeningBuildingId(int buildingId) { return illustGalleryOpeningBuildingIds.Contains(buildingId); }

		public void AddIllustGalleryOpeningBuildingId(int buildingId)
		{
			if (!illustGalleryOpeningBuildingIds.Contains(buildingId))
			{
				illustGalleryOpeningBuildingIds.Add(buildingId);
				Save();
			}
		}

		public bool IsDreamEnd() { return read.IsTutorial("dream_end"); }

		// ---- login bonus ----

		/// <summary>The login bonus is asked for at most once an hour.</summary>
		public bool IsCheckLoginBonusClock()
		{
			// A lastLoginBonusCheck of 0, whether fresh or after ResetLoginBonusClock, gives a
			// huge difference and so true. After an update at time t, this is true again from t +
			// 3600. If the clock goes back, the difference is negative and stays false until the
			// clock catches up.
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds() - lastLoginBonusCheck >= LOGIN_BONUS_CHECK_SECONDS;
		}

		public void UpdateCheckLoginBonusClock()
		{
			lastLoginBonusCheck = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			Save();
		}

		public void ResetLoginBonusClock()
		{
			lastLoginBonusCheck = 0;
			Save();
		}

		// ---- present box ----

		public string GetPresentBoxFiltersString() { return presentBoxFilters; }
		/// <summary>
		/// Each setter stores the value as given and saves; the strings are not parsed here.
		/// </summary>
		public void SetPresentBoxFiltersString(string filters) { presentBoxFilters = filters; Save(); }
		public string GetPresentBoxHideFiltersString() { return presentBoxHideFilters; }
		public void SetPresentBoxHideFiltersString(string filters) { presentBoxHideFilters = filters; Save(); }
		public int GetPresentBoxSortOrder() { return presentBoxSortOrder; }
		public void SetPresentBoxSortOrder(int order) { presentBoxSortOrder = order; Save(); }

		// ---- asset versions ----

		public int GetAssetVersion(string name)
		{
			int version;
			return assetVersions.TryGetValue(name, out version) ? version : 0;
		}

		public void SetAssetVersion(string name, int version)
		{
			// Unlike the other setters, this does not Save, so the change reaches the device only
			// with a later Save.
			assetVersions[name] = version;
		}
	}
}
