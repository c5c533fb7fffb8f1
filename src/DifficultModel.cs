using System.Collections.Generic;

/// <summary>
/// The co-op quests of one location at one difficulty, as the portal's quest list shows them.
/// </summary>
public class DifficultModel
{
	public class Quest
	{
		public CoopQuestModel.Quest Param { get; private set; }
		public string CampaignIconName { get; private set; }
		public bool IsTalk { get { return Param.IsTalk; } }

		public Quest(CoopQuestModel.Quest param, string campaignIconName)
		{
			Param = param;
			CampaignIconName = campaignIconName;
		}
	}

	private readonly CoopQuestModel.Mission m_Location;
	private readonly List<Quest> m_QuestList = new List<Quest>();

	/// <summary>
	/// Takes the quests of the given difficulty from the location's quest list, in list order.
	/// </summary>
	public DifficultModel(CoopQuestModel.Param questList, CoopQuestModel.Mission location, int difficulty)
	{
		m_Location = location;
		foreach (CoopQuestModel.Quest quest in questList.coopQuests)
		{
			if (quest.difficulty == difficulty)
			{
				m_QuestList.Add(new Quest(quest, questList.GetCampaignIconName(quest.campaignIconId)));
			}
		}
	}

	public List<Quest> QuestList { get { return m_QuestList; } }
	public int QuestCount { get { return m_QuestList.Count; } }

	public string GetLocationName()
	{
		return m_Location.name;
	}
}
