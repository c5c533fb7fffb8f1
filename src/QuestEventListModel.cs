using System;
using System.Collections.Generic;

/// <summary>The event list: event locations by category and their quests at each difficulty.</summary>
public class QuestEventListModel : BaseModel
{
	public static string URL = "ajax/quest/eventlist";

	public Param result = new Param();

	/// <summary>Quests only a given character may enter.</summary>
	[Serializable]
	public class ExclusiveQuestList
	{
		public int questId;
		public List<int> cardIds = new List<int>();
	}

	[Serializable]
	public class Param
	{
		public List<LocationEventModel.Param> events = new List<LocationEventModel.Param>();
		public List<QuestModel.Param> quests = new List<QuestModel.Param>();
		public List<QuestModel.Param> hardQuests = new List<QuestModel.Param>();
		public List<QuestModel.Param> nmQuests = new List<QuestModel.Param>();
		public List<LocationCategoryData> categoryDataList = new List<LocationCategoryData>();
		public string jetTravelStampAsset = string.Empty;
		public int bannerLinkButton;
		/// <summary>The event's bingo sheet (0 when it has none).</summary>
		public int bingoId;

		public bool IsEventBannerLinkButtonEnable()
		{
			return bannerLinkButton == 1;
		}

		/// <summary>Event locations of a category tab (all of them for category 0).</summary>
		public List<LocationEventModel.Param> GetLocationListCategorized(int category)
		{
			return category == 0 ? new List<LocationEventModel.Param>(events) : events.FindAll(e => e.category == category);
		}

		/// <summary>The quests of an event location at every difficulty.</summary>
		public List<QuestModel.Param> GetAllDifficultyQuestList(int locationId)
		{
			var allDifficultyQuests = quests.FindAll(q => q.locationId == locationId);
			allDifficultyQuests.AddRange(hardQuests.FindAll(q => q.locationId == locationId));
			allDifficultyQuests.AddRange(nmQuests.FindAll(q => q.locationId == locationId));
			return allDifficultyQuests;
		}
	}
}
