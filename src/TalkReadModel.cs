using System;

/// <summary>Reply to reading a quest's talk: the reward it gave, if any.</summary>
public class TalkReadModel : BaseModel
{
	public static string addres = "ajax/quest/talkread";

	public Param result = new Param();

	/// <summary>Request body: the quest, which talk (baType 0 before, 1 after) and the difficulty.</summary>
	public class RequestSendForm
	{
		public int qid;
		public int baType;
		public int hard;
	}

	[Serializable]
	public class Param
	{
		public QuestCompleteModel.SubMissionReward.ClearIds.Info reward = new QuestCompleteModel.SubMissionReward.ClearIds.Info();
	}
}
