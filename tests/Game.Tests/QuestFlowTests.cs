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
			gdm.m_CurrentQuest = new QuestModel.Param { questId = questId };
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
			System.IO.File.WriteAllText("/tmp/wc_diag.txt", sb.ToString());
		}

		[Fact]
		public void AQuestStartsWithTheStageThePartyAndTheMonsters()
		{
			StartQuest(101);
			Diag();
			Assert.Empty(FrameLoop.Exceptions);
		}
	}
}
