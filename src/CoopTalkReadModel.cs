/*
 * Describes the talk-read exchange. result.Param carries the view mode to show next, a present
 * count, a sub-mission reward and mission status; the post parameter sends a quest id.
 */
using System;

/// <summary>
/// 会話既読リクエストのレスポンスのデータを定義
/// </summary>
public class CoopTalkReadModel : BaseModel
{
	public static string URL = "ajax/coop2/talkread";
	public CoopTalkReadModel.Param result = new CoopTalkReadModel.Param();
	
	public enum ResultViewMode
	{
		None = 0,
		SelectQuest = 1,//クエスト選択
		SelectDiffcult = 2,//難易度選択
		SelectLocation = 3,//エリア画面
	}
	
	[Serializable]
	public class Param
	{
		public int    resultViewMode;
		public int    presentNum;
		
		public QuestCompleteModel.SubMissionReward.ClearIds.Info reward = new QuestCompleteModel.SubMissionReward.ClearIds.Info();
		public BaseModel.MissionStatus missionStatus = new BaseModel.MissionStatus();
		/// <summary>
		/// Casts resultViewMode without a range check; 0 maps to None.
		/// </summary>
		public CoopTalkReadModel.ResultViewMode ResultViewMode
		{
			get
			{
				return (CoopTalkReadModel.ResultViewMode)this.resultViewMode;
			}
		}
	}

	public class CoopTalkReadPostParameter
	{
		public int qid; // クエストID
	}
}
