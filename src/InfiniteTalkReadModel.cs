
/// <summary>
/// Models the dungeon talk-read call: the request sends a script code, and the response returns
/// talk info and a reward object that starts non-null.
/// </summary>
public class InfiniteTalkReadModel : BaseModel
{
	public static string URL = "ajax/dungeon/talkread";

	public InfiniteTalkReadModel.Param result = new Param();

	public class Param
	{
		// 読了したALのイベント報酬情報.
		public InfiniteTopModel.InfiniteTalkInfo talkScriptInfo;

		// ALのクリアによる報酬.
		public QuestCompleteModel.SubMissionReward.ClearIds.Info reward = new QuestCompleteModel.SubMissionReward.ClearIds.Info();
	}

	public class InfiniteTalkReadPostParameter
	{
		public string scriptCd;
	}
}
