using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class QuestFlowTests : GameTest
	{
		public QuestFlowTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>
		/// The start up to the area, then the quest the area's quest list starts: the quest picked,
		/// its generate request and the change to the battle scene; the clear condition is read and closed.
		/// </summary>
		void StartQuest(int questId)
		{
			SignInToArea();
			var gdm = Singleton<GlobalDataManager>.I;
			gdm.m_CurrentQuest = new QuestModel.Param { questId = questId, autoMode = (int)QuestModel.Param.Auto.Valid, clearRequirement = "Defeat every enemy" };
			var request = new QuestGenerateModel.RequestSendForm { qt = QuestGenerateModel.CreateQuestToken(), qid = questId, did = gdm.m_Player.status.deckNo };
			gdm.m_CurrentGeneratedQuest = Request<QuestGenerateModel.RequestSendForm, QuestGenerateModel>(QuestGenerateModel.addres, request).result;
			SceneManager.ChangeScene(SceneManager.Scene.InGame);
			Do("wait 90");
			Assert.Equal("Clear condition\nDefeat every enemy", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10");
		}

		static T Request<TSend, T>(string url, TSend param) where T : BaseModel
		{
			T reply = null;
			Singleton<NetworkManager>.I.Request<TSend, T>(url, param, r => reply = r);
			for (int i = 0; i < 10 && reply == null; i++) FrameLoop.Run(1);
			Assert.Equal(App.Network.Error.None, reply.Error);
			return reply;
		}

		static string DialogText()
		{
			var label = Find<UILabel>("UI_Dialog(Clone)/Anchor/Label Body");
			return label == null ? null : label.text;
		}

		/// <summary>The number the digit sprites under that object show, in the order of the objects (or the lowest digit first).</summary>
		static int ShownNumber(string name, bool lowestFirst = false)
		{
			var digits = Commands.Find(name).transform.Cast<Transform>()
				.Where(t => t.gameObject.activeSelf && t.GetComponent<exSprite>() != null)
				.Select(t => t.GetComponent<exSprite>()).Select(sprite => sprite.atlas.elements[sprite.index].name.Substring("battle_font_".Length))
				.Where(d => d.Length == 1 && char.IsDigit(d[0]));
			return int.Parse(string.Concat(lowestFirst ? digits.Reverse() : digits));
		}

		static Player Me { get { return Singleton<CharacterManager>.I.myChara as Player; } }

		static int EnemiesStanding { get { return Singleton<CharacterManager>.I.GetEnemies(false).Count(e => !e.IsDead()); } }

		/// <summary>Every member of the party takes a hit it cannot survive.</summary>
		static void DefeatTheParty()
		{
			foreach (var player in Singleton<InGameManager>.I.players.Where(p => p != null))
				player.Damage(new DamageData { DamageValue = player.MaxHp, FontColorType = DamageFontBase.ColorType.ToUser });
		}

		[Fact]
		public void AQuestStartsWithTheStageThePartyAndTheMonstersAndTheHudShowsHpAndSp()
		{
			StartQuest(101);

			Assert.IsType<StageManagerStatePlaying>(Singleton<StageManager>.I.StateContext.CurrentState);
			Assert.Equal("Swordsman", Me.unit.Card.name);
			Assert.Equal(2, EnemiesStanding);
			Assert.Equal(1200, ShownNumber("hpspRoot/myCharaHp", true));
			Assert.Equal(1200, ShownNumber("hpspRoot/myCharaMaxHp", true));
			Assert.Equal(100, ShownNumber("hpspRoot/myCharaMaxSp", true));
			Assert.Equal(Me.DisplaySp, ShownNumber("hpspRoot/myCharaSp", true));
		}

		[Fact]
		public void DefeatingTheMonstersClearsTheStageAndTheResultShowsTheDropsAndScoreSentToTheServer()
		{
			StartQuest(101);
			var status = Singleton<GlobalDataManager>.I.m_Player.status;
			int money = status.money, exp = status.exp;

			Do("click UI_AutoPlayButton(Clone)", "wait 300");

			Assert.Equal(0, EnemiesStanding);
			Assert.IsType<StageManagerStateResult>(Singleton<StageManager>.I.StateContext.CurrentState);
			Assert.Equal("60", Find<UILabel>("UI_ResultGameTypeBase(Clone)/Label Gold").text);
			Assert.Equal("0", Find<UILabel>("UI_ResultGameTypeBase(Clone)/Label Score").text);
			Assert.Equal("item_2", Find<UITexture>("Drops/UI_ResultDropItem(Clone)/Icon").mainTexture.name);
			// the server gave the quest's gold and the gold picked up, and the exp of the quest and the goblins
			status = Singleton<GlobalDataManager>.I.m_Player.status;
			Assert.Equal(money + 200 + 60, status.money);
			Assert.Equal(exp + 70, status.exp);

			Do("click UI_ResultGameTypeBase(Clone)/Button OK", "wait 150");
			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
		}

		[Fact]
		public void ThePartyDownOpensTheContinueAndAContinueRevivesForCrystals()
		{
			StartQuest(103);
			int crystal = Singleton<GlobalDataManager>.I.m_Player.status.crystal;

			DefeatTheParty();
			Do("wait 30");
			Assert.StartsWith("Revive", DialogText());

			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 10", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");
			Assert.False(Me.IsDead());
			Assert.Equal(Me.MaxHp, Me.Hp);
			Assert.Equal(crystal - 50, Singleton<GlobalDataManager>.I.m_Player.status.crystal);
			Assert.IsType<StageManagerStatePlaying>(Singleton<StageManager>.I.StateContext.CurrentState);
		}

		[Fact]
		public void RetiringTheFallenPartyReturnsToTheArea()
		{
			StartQuest(103);

			DefeatTheParty();
			Do("wait 30", "click UI_Dialog(Clone)/Anchor/Button No", "wait 10");
			Assert.Equal("Return to the title screen.", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 200");
			// the failed quest's hint, then the area
			Assert.NotNull(DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 100");

			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
		}

		[Fact]
		public void ADragOnTheScreenRunsTheCharacterItsWayUntilTheFingerLifts()
		{
			StartQuest(101);
			Vector3 start = Me.myTransform.position;

			Do("gesture DragStart 300 300", "gesture Drag 400 300", "wait 15");
			Assert.True(Me.myTransform.position.x > start.x + 1f);
			Assert.Equal(start.z, Me.myTransform.position.z, 1);

			Do("gesture DragEnd 400 300", "wait 1");
			float stopped = Me.myTransform.position.x;
			Do("wait 15");
			Assert.Equal(stopped, Me.myTransform.position.x, 3);
		}

		[Fact]
		public void ATapOnTheFieldAttacksTheMonsterInFront()
		{
			StartQuest(102);
			var ogre = Singleton<CharacterManager>.I.GetEnemies(false)[0];

			Do("gesture ShortTap 568 320", "wait 30");

			// sword attack 1 (100%) of 420 less the ogre's defence
			Assert.Equal(3000 - 405, ogre.Hp);
		}

		[Fact]
		public void ThePauseMenuStopsTheBattleAndClosingItResumes()
		{
			StartQuest(101);

			Do("click pauseButton", "wait 10");
			Assert.NotNull(Commands.Find("UI_InGamePauseMenu(Clone)/Anchor/Button Retire"));
			Assert.Equal(0f, Time.timeScale);
			Do("click UI_AutoPlayButton(Clone)", "wait 100");
			Assert.Equal(2, EnemiesStanding);

			Do("click UI_InGamePauseMenu(Clone)/Anchor/Button Close", "wait 10");
			Assert.Null(Commands.Find("UI_InGamePauseMenu(Clone)"));
			Assert.Equal(1f, Time.timeScale);
			Do("wait 200");
			Assert.Equal(0, EnemiesStanding);
		}

		[Fact]
		public void DamageNumbersAndTheHitCounterAppear()
		{
			// the option to add up the hits a target takes in a moment
			Singleton<GlobalDataManager>.I.m_Config.doAggregateDamage = true;
			StartQuest(102);
			var ogre = Singleton<CharacterManager>.I.GetEnemies(false)[0];

			Do("click UI_AutoPlayButton(Clone)");
			int shown = 0, hits = 0;
			bool noticed = false;
			for (int i = 0; i < 300 && hits == 0; i++)
			{
				Do("wait 1");
				if (shown == 0 && Commands.Find("damageFontRoot/AggregateDamageFont") != null) shown = ShownNumber("AggregateDamageFont/NumbersParent");
				if (Commands.Find("AggregateDamageFont/HitCounter") != null) hits = ShownNumber("AggregateDamageFont/HitCounter", true);
				noticed |= Commands.Find("damageFontRoot/ExclamationIcon(Clone)") != null;
			}

			Assert.True(shown > 0);
			Assert.Equal(2, hits);
			Assert.True(ogre.MaxHp - ogre.Hp >= shown);
			// the ogre noticed the party: its "!"
			Assert.True(noticed);
		}

		[Fact]
		public void ATowerTimeAttackResultShowsItsGrade()
		{
			StartQuest(104);

			Do("click UI_AutoPlayButton(Clone)", "wait 600");

			// cleared with more than 50 of its 60 seconds left: the top grade of the tower's six
			Assert.NotNull(Commands.Find("UI_ResultTowerTimeAttack(Clone)/Anchor/Grade/Texture Grade 6"));
			Assert.Equal("1", Find<UILabel>("FloorValue/Label Floor").text);
			Assert.Equal("item_2", Find<UITexture>("Card/UI_ResultDropItem(Clone)/Icon").mainTexture.name);
			Assert.Equal("drop_frame_6", Find<UISprite>("Card/UI_ResultDropItem(Clone)/Frame").spriteName);
		}

		[Fact]
		public void TheInfiniteDungeonRewardListsItsItems()
		{
			SignInToArea();
			// the dungeon's top, and its reward screen opened over the out-game as the dungeon portal does
			var top = Request<object, InfiniteTopModel>(InfiniteTopModel.URL, new object()).result;
			var screen = Object.Instantiate(Resources.Load("UI/Prefabs/InfiniteDungeon/UI_InfiniteReward")) as GameObject;
			screen.transform.parent = Singleton<UIManager>.I.UIParent.transform;
			bool closed = false;
			screen.GetComponent<UI_InfiniteReward>().Open(top, () => closed = true);
			Do("wait 5");

			Assert.Equal("7F", Find<UILabel>("NoBtnFloor/Label Floor").text);
			// floor 5's reward was received; floor 10's is the next one, floor 20's after it
			Assert.Equal("> 10F", Find<UILabel>("Reward 10F").text);
			Assert.NotNull(Commands.Find("Reward 5F/UI_InfiniteRewardItem(Clone)/m_Complete"));
			Assert.Equal("item_1", Find<UITexture>("Reward 10F/UI_InfiniteRewardItem(Clone)/m_TextureIcon").mainTexture.name);
			Assert.Equal(new[] { "×5", "×50" }, Commands.Find("Reward 10F").GetComponentsInChildren<UI_InfiniteRewardItem>().Select(i => i.m_NumLabel.text));
			Assert.Equal("×100", Find<UILabel>("Reward 20F/UI_InfiniteRewardItem(Clone)/m_NumLabel").text);

			Do("click Button Back");
			Assert.True(closed);
		}

		[Fact]
		public void RetiringFromThePauseMenuEndsThePlayOnTheServerAndReturnsToTheArea()
		{
			StartQuest(101);
			string qt = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.qt;

			Do("click pauseButton", "click UI_InGamePauseMenu(Clone)/Anchor/Button Retire", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 200",
				"click UI_Dialog(Clone)/Anchor/Button OK", "wait 100");

			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
			// the play is over: the server takes no result for it any more
			QuestCompleteModel reply = null;
			Singleton<NetworkManager>.I.Request<QuestCompleteSendParam, QuestCompleteModel>(QuestCompleteModel.URL, new QuestCompleteSendParam(new InGameManager.Result()) { qt = qt }, r => reply = r);
			for (int i = 0; i < 10 && reply == null; i++) FrameLoop.Run(1);
			Assert.Equal(App.Network.Error.ERR_QUEST_NOT_OPEN, reply.Error);
		}

		[Fact]
		public void AFallenEnemyCountsOnceAndLeavesItsDropsOnce()
		{
			StartQuest(101);
			var goblin = (Monster)Singleton<CharacterManager>.I.GetEnemies(false)[0];

			goblin.Death();
			goblin.Death();
			Do("wait 60");

			var result = Singleton<InGameManager>.I.result;
			Assert.Equal(new[] { 1 }, result.destroyEnemyIds.Select(id => (int)id));
			Assert.Equal(30, (int)result.gold);
			Assert.Equal(new[] { 2 }, result.itemIds.Select(id => (int)id));
			Assert.Empty(Singleton<StageManager>.I.dropItems);
		}
	}
}
