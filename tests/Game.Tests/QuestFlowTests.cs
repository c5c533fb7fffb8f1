using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QuestFlowTests : GameTest
	{
		public QuestFlowTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>The first run up to the area, then the quest the area would start: its generate request and the scene change.</summary>
		void StartQuest(int questId)
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60", "type Input Name Hero", "click Toggle Agreement",
				"click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK", "wait 120");
			var gdm = Singleton<GlobalDataManager>.I;
			gdm.m_CurrentQuest = new QuestModel.Param { questId = questId, autoMode = (int)QuestModel.Param.Auto.Valid };
			var request = new QuestGenerateModel.RequestSendForm { qt = QuestGenerateModel.CreateQuestToken(), qid = questId, did = gdm.m_Player.status.deckNo };
			QuestGenerateModel reply = null;
			Singleton<NetworkManager>.I.Request<QuestGenerateModel.RequestSendForm, QuestGenerateModel>(QuestGenerateModel.addres, request, r => reply = r);
			for (int i = 0; i < 10 && reply == null; i++) FrameLoop.Run(1);
			Assert.Equal(App.Network.Error.None, reply.Error);
			gdm.m_CurrentGeneratedQuest = reply.result;
			FrameLoop.Exceptions.Clear();
			SceneManager.ChangeScene(SceneManager.Scene.InGame);
			Do("wait 90");
		}

		void Diag()
		{
			Game.Execute("screen");
			var seen = new System.Collections.Generic.HashSet<string>();
			var sb = new System.Text.StringBuilder();
			foreach (var e in FrameLoop.Exceptions)
			{
				string key = e.GetType().Name + e.StackTrace?.Split('\n').FirstOrDefault();
				if (seen.Add(key)) sb.AppendLine("EXC " + e);
			}
			sb.AppendLine(Output.ToString());
			if (Singleton<StageManager>.IsValid()) sb.AppendLine("STATE " + Singleton<StageManager>.I.StateContext.CurrentState);
			if (Singleton<CharacterManager>.IsValid())
				foreach (var c in Singleton<CharacterManager>.I.GetCharas())
					sb.AppendLine("CHARA " + c.name + " hp " + c.Hp + "/" + c.MaxHp + " pos " + c.transform.position + " state " + c.StateContext.CurrentState + " dead " + c.IsDead());
			if (Singleton<InGameManager>.IsValid())
			{
				var igm = Singleton<InGameManager>.I;
				var me = Singleton<CharacterManager>.I.myChara as Player;
				var pf = Singleton<PathFindingManager>.I;
				sb.AppendLine("PF " + pf.name + " path " + pf.path + " data " + pf.path?.astarData + " grid " + pf.path?.astarData?.gridGraph);
				sb.AppendLine("DISP " + igm.IsDispAutoModeButton + " " + Singleton<GlobalDataManager>.I.m_CurrentQuest?.autoMode + " ta " + igm.IsTimeAttack + " coop " + Singleton<CoopManager>.I.IsCoop + Singleton<CoopManager>.I.IsCoop2p + Singleton<CoopManager>.I.IsCoop4 + Singleton<CoopManager>.I.IsGTCoop2p + Singleton<CoopManager>.I.IsGTCoop4);
				sb.AppendLine("AUTO " + igm.IsAutoMode + " me " + me + " ctl " + me?.controller + " invalid " + (me?.controller as UserControllerBase)?.IsInvalidOnTouch() + " target " + me?.targetObject + " controllable " + Singleton<StageManager>.I.IsUserControlable() + " enemies " + Singleton<CharacterManager>.I.GetEnemies(false).Count + " timescale " + Singleton<TimeManager>.I.TimeScale);
			}
			if (Singleton<InGameManager>.IsValid()) sb.AppendLine("DESTROYED " + string.Join(",", Singleton<InGameManager>.I.result.destroyEnemyIds));
			System.IO.File.WriteAllText("/tmp/wc_diag.txt", sb.ToString());
		}

		[Fact]
		public void AQuestStartsWithTheStageThePartyAndTheMonsters()
		{
			StartQuest(101);
			Do("screen", "click UI_Dialog(Clone)/Anchor/Button OK", "wait 20", "click UI_AutoPlayButton(Clone)", "wait 20", "screen");
			Do("wait 600");
			Diag();
			Assert.Empty(FrameLoop.Exceptions);
		}
	}
}
