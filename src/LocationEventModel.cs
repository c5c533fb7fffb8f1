using System;
using System.Collections.Generic;

/// <summary>
/// An event location of the event list: its category tab, its quest groups (tabs of quests that
/// open one after another) and its images.
/// </summary>
public class LocationEventModel : BaseModel
{
	public static string URL = "ajax/location/event";

	public Param result = new Param();

	/// <summary>A group of an event location's quests, shown as one tab.</summary>
	[Serializable]
	public class GroupInfo
	{
		public int groupId;
		public string name = string.Empty;
		public string bgImg = string.Empty;
		public List<int> questIds = new List<int>();
	}

	[Serializable]
	public class Param
	{
		public int locationId;
		public int areaId;
		public int category;
		public string name = string.Empty;
		public int status;
		public string groupAssetName = string.Empty;
		public string hardTabAssetName = string.Empty;
		public bool isBeginningOpenGroup;
		public int hardMode;
		public int nightmareMode;
		public int lockHard;
		public int lockNightmare;
		/// <summary>Status of a location that stands for a whole area.</summary>
		public int areaStatus;

		public bool HasHardMode { get { return hardMode == 1; } }
		public bool HasNightmareMode { get { return nightmareMode == 1; } }
		public bool IsLockHard { get { return lockHard == 1; } }
		public bool IsLockNightmare { get { return lockNightmare == 1; } }

		public QuestModel.Param.Status GetAreaLocationStatus()
		{
			return (QuestModel.Param.Status)areaStatus;
		}

		/// <summary>New when a quest is new, cleared when all are, else normal.</summary>
		public QuestModel.Param.Status GetStatus(List<QuestModel.Param> quests)
		{
			if (quests.Exists(q => q.QuestStatus == QuestModel.Param.Status.New))
			{
				return QuestModel.Param.Status.New;
			}
			if (quests.Count > 0 && quests.TrueForAll(q => q.IsClearedComplete))
			{
				return QuestModel.Param.Status.ClearedComplete;
			}
			if (quests.Count > 0 && quests.TrueForAll(q => q.IsComplete))
			{
				return QuestModel.Param.Status.ClearedHalfway;
			}
			return QuestModel.Param.Status.Normal;
		}
		public List<GroupInfo> groups = new List<GroupInfo>();

		public bool HasGroupInfo
		{
			get { return groups.Count > 0; }
		}

		public string GetEventGroupAssetPath
		{
			get { return "UI/Prefabs/Area/EventGroup/" + (string.IsNullOrEmpty(groupAssetName) ? "UI_AreaEventGroup" : groupAssetName); }
		}

		public string HardAssetPath
		{
			get { return "UI/Prefabs/Area/EventDifficult/" + hardTabAssetName; }
		}

		public bool IsStatusNew()
		{
			return status == (int)QuestModel.Param.Status.New;
		}

		/// <summary>Index of the group with the id, 0 when none has it.</summary>
		public int GetGroupIndex(int groupId)
		{
			int index = groups.FindIndex(g => g.groupId == groupId);
			return index < 0 ? 0 : index;
		}

		public GroupInfo GetGroupInfo(int index)
		{
			return index >= 0 && index < groups.Count ? groups[index] : null;
		}

		/// <summary>Groups with at least one of the given quests open.</summary>
		public int CountOpenEventLocationGroup(List<QuestModel.Param> quests)
		{
			int count = 0;
			foreach (GroupInfo group in groups)
			{
				if (quests.Exists(q => group.questIds.Contains(q.questId)))
				{
					count++;
				}
			}
			return count;
		}
	}
}
