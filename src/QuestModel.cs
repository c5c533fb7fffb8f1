/*
 * Describes a quest as the server sends it: QuestModel wraps the info fetched from URL, and Param
 * holds one quest's data. Most flags arrive as ints and are read through properties that compare
 * them with 1 or cast them to enums. The list-entry look comes as plain strings: asset names that
 * get a fixed folder prefix, colour strings parsed by ParseColor, and offsets parsed by
 * ParseOffsetString. ExistsNewQuestOrTalk scans a quest list to decide whether a location has
 * something new.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A quest of a location as the quest list sends it: its texts, state for the player, rules
/// (helpers, auto play, restriction) and the look of its list entry.
/// </summary>
public class QuestModel : BaseModel
{
	public static string URL = "ajax/quest/info";

	public Param result = new Param();

	public class SendParam
	{
		public int questId;
	}

	/// <summary>Difficulty of the quest (normal, hard, ...).</summary>
	public int Difficulty
	{
		// Difficulty is the raw hard value and is not checked against any range.
		get { return result.hard; }
	}

	/// <summary>Name of the location the quest is in, from the current area's list.</summary>
	public string GetLocationName()
	{
		// Looks the location up in the current area held by GlobalDataManager. The result is an
		// empty string when no area is set or the area does not list the location.
		AreaModel.Param area = Singleton<GlobalDataManager>.I.m_CurrentArea;
		if (area != null)
		{
			LocationModel.Param location = area.questList.FindLocationById(result.locationId);
			if (location != null)
			{
				return location.name;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Restriction kinds, as QuestRestrict names them (QuestModel.RestrictType.NONE reads as
	/// QuestRestrict.RestrictMainType.NONE).
	/// </summary>
	public static class RestrictType
	{
		/// <summary>
		/// NONE is the same value as QuestRestrict.RestrictMainType.NONE, so the two can be
		/// compared directly.
		/// </summary>
		public const QuestRestrict.RestrictMainType NONE = QuestRestrict.RestrictMainType.NONE;
	}

	/// <summary>True when a quest of the location is new and not yet opened, or (with checkTalk) has an unread talk.</summary>
	public static bool ExistsNewQuestOrTalk(List<Param> quests, int locationId, bool checkTalk, List<int> openedQuestIds)
	{
		// Only quests of locationId are looked at, and the scan stops at the first hit. An empty
		// list gives false.
		foreach (Param quest in quests)
		{
			if (quest.locationId != locationId)
			{
				continue;
			}
			// A New quest counts unless its id is in openedQuestIds, and a null openedQuestIds
			// means no quest has been opened yet. For example, quest 12 with status New and
			// openedQuestIds [12] is skipped here.
			if (quest.QuestStatus == Param.Status.New && (openedQuestIds == null || !openedQuestIds.Contains(quest.questId)))
			{
				return true;
			}
			// A talk counts as unread when beforeRead is 0 and a talk event name is set. afterRead
			// and afterTalkEventName are never checked.
			if (checkTalk && (quest.beforeRead == 0 && !string.IsNullOrEmpty(quest.beforeTalkEventName)))
			{
				return true;
			}
		}
		return false;
	}

	[Serializable]
	public class Param
	{
		/// <summary>
		/// The numbers match the questStatus values that QuestStatus casts.
		/// </summary>
		public enum Status
		{
			Normal = 0,
			New = 1,
			ClearedHalfway = 2,
			ClearedComplete = 3,
		}

		/// <summary>
		/// The numbers match the autoMode values that AutoMode casts.
		/// </summary>
		public enum Auto
		{
			None = 0,
			Valid = 1,
			Ban = 2,
			ValidHighSpeed = 3,
			ValidBanHighSpeed = 4,
		}

		/// <summary>Kind of sub missions: fixed ones, or drawn at random each play.</summary>
		public enum SmType
		{
			NORMAL = 1,
			RANDOM = 2,
		}

		public enum TrialNpcIconType
		{
			NORMAL = 0,
			WEAPON_TYPE = 1,
		}

		public enum EventCode
		{
			NONE = 0,
			HALLOWEEN_EFFECT = 1,
			FOUR_STAR_PROJECT = 2,
		}

		/// <summary>A monster of the quest, for the monster info list.</summary>
		[Serializable]
		public class MonsterInfo
		{
			public int id;
			public string name = string.Empty;
			public int level;
			public bool isBoss;
		}

		[Serializable]
		public class SubMission
		{
			public int id;
			public string name = string.Empty;
			public int cleared;

			public bool IsCleared
			{
				// Only exactly 1 counts as cleared.
				get { return cleared == 1; }
			}
		}

		[Serializable]
		public class QuestStamp
		{
			public string stampImg = string.Empty;
			public string stampOffset = string.Empty;
		}

		public int questId;
		/// <summary>The quest whose clear makes this one appear.</summary>
		public int appear;
		public int locationId;
		public int hard;
		public string name = string.Empty;
		public string clearRequirement = string.Empty;
		public string recommend = string.Empty;
		public string situationText = string.Empty;
		public string supportText = string.Empty;
		public bool useEncodingSupportText;
		public string campaignDesc = string.Empty;
		public string hcText = string.Empty;
		public string dispRestCount = string.Empty;
		public string eventInfo = string.Empty;
		public string subScore = string.Empty;
		public int eventCode;
		public int teamBp;
		public int questStatus;
		public int isAreaEnd;
		public int autoMode;
		public int questGameType;
		public int specialDeck;
		public int allPlayable;
		public int allPlayableAI;
		public int domination;
		public int towerRankingKr;
		public int tournament;
		public int enableNoHelper;
		public int nothingPartner;
		public int pluralHelper;
		public int monsterHelper;
		public int hideQuestLabel;
		public int lockedEvent;
		public int dlLockIcon;
		public int trialNpcIconType;
		public int subMissionType;
		/// <summary>
		/// This icon name stays in place until another one is set.
		/// </summary>
		public string subMissionIconName = "icn_bonus_s_off";
		public List<SubMission> subMissions = new List<SubMission>();
		public string beforeTalkEventName = string.Empty;
		public string afterTalkEventName = string.Empty;
		public int beforeRead;
		public int afterRead;
		public int bestPoint = -1;
		public string bestPointFormat = string.Empty;
		public int bestRank = -2;
		public int bestTime = -1;
		public int needEventMoney;
		public string needEventMoneyFormat = string.Empty;
		public string lockIconName = string.Empty;
		public string stampImg = string.Empty;
		public string stampOffset = string.Empty;
		public List<QuestStamp> questStampList = new List<QuestStamp>();
		public string monsterIconImg = string.Empty;
		public List<MonsterInfo> monsterData = new List<MonsterInfo>();
		/// <summary>
		/// Unlike the other lists and objects, restrict has no start value, so it is null until one
		/// is set.
		/// </summary>
		public QuestRestrict restrict;
		public List<BaseModel.TipsGroup> tips = new List<BaseModel.TipsGroup>();
		public List<HelperInfo> npc = new List<HelperInfo>();
		public string npcListTitle = string.Empty;
		public List<HelperMonsterInfo> supportMonsters = new List<HelperMonsterInfo>();

		public string imgAtlasPath = string.Empty;
		public string imgSpriteBG = string.Empty;
		public string imgRequirementBG = string.Empty;
		public string imgDescriptionBG = string.Empty;
		public string imgTitleLine = string.Empty;
		public string imgSubMissionDescription = string.Empty;
		public string imgSubMissionOn = string.Empty;
		public string imgSubMissionOff = string.Empty;
		public string imgHelperListTitle = string.Empty;
		public string colorLabelName = string.Empty;
		public string colorLabelTitleDifficulty = string.Empty;
		public string colorLabelTitleQuestCode = string.Empty;
		public string colorLabelMainMissions = string.Empty;
		public string colorLabelSubMissions = string.Empty;

		/// <summary>
		/// These casts do no range check. An unknown number becomes an unnamed enum value that
		/// matches none of the named ones.
		/// </summary>
		public Status QuestStatus { get { return (Status)questStatus; } }
		public bool IsClearedHalfway { get { return QuestStatus == Status.ClearedHalfway; } }
		public bool IsClearedComplete { get { return QuestStatus == Status.ClearedComplete; } }
		/// <summary>
		/// IsComplete holds for both halfway and full clears, while IsSubMissionComplete holds only
		/// for a full clear.
		/// </summary>
		public bool IsComplete { get { return IsClearedHalfway || IsClearedComplete; } }
		public bool IsSubMissionComplete { get { return IsClearedComplete; } }
		/// <summary>
		/// These flags test for exactly 1, so any other number, 2 included, reads as false.
		/// </summary>
		public bool AreaEndFlag { get { return isAreaEnd == 1; } }
		public Auto AutoMode { get { return (Auto)autoMode; } }
		public Refer.QuestGameType GetQuestGameType { get { return (Refer.QuestGameType)questGameType; } }
		public bool IsSpecialDeck { get { return specialDeck == 1; } }
		public bool IsAllPlayable { get { return allPlayable == 1; } }
		public bool IsAllPlayableAI { get { return allPlayableAI == 1; } }
		public bool IsDomination { get { return domination == 1; } }
		public bool IsTowerRankingKr { get { return towerRankingKr == 1; } }
		public bool IsTournament { get { return tournament == 1; } }
		public bool IsEnableNoHelper { get { return enableNoHelper == 1; } }
		public bool IsNothingPartner { get { return nothingPartner == 1; } }
		public bool IsPluralHelper { get { return pluralHelper == 1; } }
		public bool IsMonsterHelperQuest { get { return monsterHelper == 1; } }
		public bool IsHideQuestLabel { get { return hideQuestLabel == 1; } }
		public SmType SubMissionType { get { return (SmType)subMissionType; } }
		public List<SubMission> SubMissions { get { return subMissions; } }
		public string SubMissionIconName { get { return subMissionIconName; } }
		public List<HelperInfo> Npc { get { return npc; } }
		public TrialNpcIconType QuestTrialNpcIconType { get { return (TrialNpcIconType)trialNpcIconType; } }

		public bool IsLockedEvent() { return lockedEvent == 1; }
		public bool IsDlLockIcon() { return dlLockIcon == 1; }
		/// <summary>
		/// True only when eventCode is 2, FOUR_STAR_PROJECT. The Halloween code is not tested here.
		/// </summary>
		public bool IsEnableToVoteFourStarProject() { return eventCode == (int)EventCode.FOUR_STAR_PROJECT; }

		// ---- look of the list entry ----

		public string GetImageAtlasPath() { return "Atlas/Quest/" + imgAtlasPath; }
		public string GetImgSpriteBG() { return imgSpriteBG; }
		public string GetImgRequirementBG() { return imgRequirementBG; }
		public string GetImgDescriptionBG() { return imgDescriptionBG; }
		public string GetImgTitleLine() { return imgTitleLine; }
		public string GetImgSubMissionDescription() { return imgSubMissionDescription; }
		public string GetImgSubMissionOn() { return imgSubMissionOn; }
		public string GetImgSubMissionOff() { return imgSubMissionOff; }
		public string GetImgHelperListTitle() { return imgHelperListTitle; }

		/// <summary>
		/// Each colour is null when its string is empty or not a valid colour.
		/// </summary>
		public Color? GetColorLabelName() { return ParseColor(colorLabelName); }
		public Color? GetColorLabelTitleDifficult() { return ParseColor(colorLabelTitleDifficulty); }
		public Color? GetColorLabelTitleQuestCode() { return ParseColor(colorLabelTitleQuestCode); }
		public Color? GetColorLabelMainMission() { return ParseColor(colorLabelMainMissions); }
		public Color? GetColorLabelSubMission() { return ParseColor(colorLabelSubMissions); }

		/// <summary>
		/// Both paths add a fixed folder to the name without checking it, so an empty name gives
		/// the bare folder.
		/// </summary>
		public static string GetLockImagePath(string name) { return "Textures/QuestLock/" + name; }
		public static string GetStampImagePath(string name) { return "Textures/QuestStamp/" + name; }

		/// <summary>"RRGGBB" or "RRGGBBAA" to a colour; null when empty or not a colour.</summary>
		private static Color? ParseColor(string hex)
		{
			// Null or empty input returns null before any parsing.
			if (string.IsNullOrEmpty(hex))
			{
				return null;
			}
			// TrimStart removes every leading '#', so "##FF0000" is read as "FF0000".
			hex = hex.TrimStart('#');
			uint v;
			// The length test comes first, and it limits the value to 8 hex digits, which always
			// fit in a uint. TryParse with HexNumber rejects signs, a "0x" prefix and non-hex
			// characters.
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
			{
				return null;
			}
			if (hex.Length == 6)
			{
				// Six digits get a full alpha byte. For example, "FF8000" gives 0xFF8000, then
				// 0xFF8000FF.
				v = (v << 8) | 0xff;
			}
			// Bytes are read from high to low as R, G, B, A, each divided by 255. 0xFF8000FF gives
			// (1, 128/255 ≈ 0.502, 0, 1).
			return new Color(((v >> 24) & 0xff) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
		}

		/// <summary>"x,y,z" (missing parts 0) to a vector.</summary>
		public static Vector3 ParseOffsetString(string text)
		{
			// Null or empty text gives the zero vector.
			Vector3 v = Vector3.zero;
			if (string.IsNullOrEmpty(text))
			{
				return v;
			}
			// Split keeps empty parts, so "1.5,,2" gives (1.5, 0, 2). Parts after the third are
			// ignored.
			string[] parts = text.Split(',');
			for (int i = 0; i < parts.Length && i < 3; i++)
			{
				float f;
				// The invariant culture makes '.' the decimal point on every device. A part that
				// fails to parse leaves 0 on that axis.
				if (float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
				{
					v[i] = f;
				}
			}
			return v;
		}
	}
}
