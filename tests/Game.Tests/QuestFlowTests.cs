using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>A battle reached from the start: the dialogs it shows, the member on the field, and the ogre's quest from the area map.</summary>
	public abstract class BattleFlowTest : GameTest
	{
		protected BattleFlowTest(ServerFixture fixture) : base(fixture) { }

		protected static Player Me { get { return Singleton<CharacterManager>.I.myChara as Player; } }

		/// <summary>The ogre's quest picked on the area map with the helper its list offers first (or alone); the clear condition is closed.</summary>
		protected void StartOgreQuestFromArea(bool alone = false)
		{
			Do(StartFromArea(1, alone));
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10");
		}

		/// <summary>Stands beside the ogre until the whole party has fallen (a dialog asks, or the quest fails): each member who falls on the field is followed by the next living one, called in from its panel.</summary>
		protected void FallBesideTheOgre()
		{
			for (int i = 0; i < 300 && DialogText() == null && !(Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStateStageFail); i++)
			{
				Do("wait 10");
				Player next = Singleton<InGameManager>.I.players.Take(4).FirstOrDefault(p => p != null && !p.IsDead());
				if (Me.IsDead() && next != null) Do("click UI_InGamePlayer(Clone) Player" + (next.PlayerSlotNo + 1));
			}
			Assert.True(Singleton<InGameManager>.I.players.Where(p => p != null).All(p => p.IsDead()));
		}
	}

	public class QuestFlowTests : BattleFlowTest
	{
		public QuestFlowTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>
		/// The start up to the area, then the top quest of a place on the map started the player's way:
		/// the quest, a helper (or none, alone, for a field where only the player fights) and the start; its clear condition is read and closed.
		/// </summary>
		void StartQuest(int location, string condition, bool alone = false)
		{
			SignInToArea();
			Do(StartFromArea(location, alone));
			Assert.Equal("Clear condition\n" + condition, DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10");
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

		static int EnemiesStanding { get { return Singleton<CharacterManager>.I.GetEnemies(false).Count(e => !e.IsDead()); } }

		[Fact]
		public void AQuestStartsWithTheStageThePartyAndTheMonstersAndTheHudShowsHpAndSp()
		{
			StartQuest(0, "Defeat the goblins");

			Assert.IsType<StageManagerStatePlaying>(Singleton<StageManager>.I.StateContext.CurrentState);
			Assert.Equal("Swordsman", Me.unit.Card.name);
			Assert.Equal(2, EnemiesStanding);
			Assert.Equal(1200, ShownNumber("hpspRoot/myCharaHp", true));
			Assert.Equal(1200, ShownNumber("hpspRoot/myCharaMaxHp", true));
			Assert.Equal(100, ShownNumber("hpspRoot/myCharaMaxSp", true));
			Assert.Equal(Me.DisplaySp, ShownNumber("hpspRoot/myCharaSp", true));
		}

		[Fact]
		public void TheLeadersSkillRaisesThePartyByItsData()
		{
			StartQuest(0, "Defeat the goblins");

			// the swordsman leads the deck: his leader skill (5, for swords) raises hit 10% and agility 20% of card
			// and sword (105 each), speed 10%, action skills 15%, bad status odds 10%, charge time 20% and damage 25%
			Assert.Equal(115, Me.Hit);
			Assert.Equal(126, Me.Agi);
			Assert.Equal(new[] { 0.1f, 0.15f, 0.1f, 0.2f, 0.25f }, new[] { Me.AddSpeedRate, Me.ActionSkillBuffRate, Me.BadStatusAddUpRate, Me.reduceChargeTimeRate, Me.chargeDamageUpRate });
		}

		[Fact]
		public void DefeatingTheMonstersClearsTheStageAndTheResultShowsTheDropsAndScoreSentToTheServer()
		{
			StartQuest(0, "Defeat the goblins");
			var status = Player.status;
			int money = status.money, exp = status.exp;

			Do("click UI_AutoPlayButton(Clone)", "wait 300");

			Assert.Equal(0, EnemiesStanding);
			Assert.IsType<StageManagerStateResult>(Singleton<StageManager>.I.StateContext.CurrentState);
			Assert.Equal("60", Find<UILabel>("UI_ResultGameTypeBase(Clone)/Label Gold").text);
			Assert.Equal("0", Find<UILabel>("UI_ResultGameTypeBase(Clone)/Label Score").text);
			Assert.Equal("item_2", Find<UITexture>("Drops/UI_ResultDropItem(Clone)/Icon").mainTexture.name);
			// the server gave the quest's gold and the gold picked up, and the exp of the quest and the goblins
			status = Player.status;
			Assert.Equal(money + 200 + 60, status.money);
			Assert.Equal(exp + 70, status.exp);

			// the server has the player go on to the next quest; back from it, the area's list shows this quest cleared
			Do("click UI_ResultGameTypeBase(Clone)/Button OK", "wait 150", "click Button (btn_back) Deck", "wait 10", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 200");
			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
			Do("click UI_AreaLocation(Clone)0", "wait 90");
			Assert.True(Commands.Find("UI_QuestListItem0/m_SpriteClearQuestionBG").activeSelf);
		}

		[Fact]
		public void TheChosenHelperFightsTheOgreBesideThePlayer()
		{
			SignInToArea();
			StartOgreQuestFromArea();
			var ogre = Singleton<CharacterManager>.I.GetEnemies(false)[0];
			Player helper = Singleton<InGameManager>.I.players[4];
			int hp = ogre.Hp;

			Do("wait 30");

			// the friend's spear fighter: its weapon's AI hits the ogre while the player stands still
			Assert.Equal(Refer.WeaponType.Spear, helper.EquipWeapon.type);
			Assert.True(ogre.Hp < hp);
			Assert.True(Vector3.Distance(helper.myTransform.position, Me.myTransform.position) < 3f);
			Assert.NotNull(Commands.Find("MapIcon " + helper.name));
		}

		[Fact]
		public void WhenTheOgreHasFelledThePartyAContinueRevivesTheLastMemberForCrystals()
		{
			SignInToArea();
			// alone: the helper's whole chain of attacks can fell the ogre before the party has fallen
			StartOgreQuestFromArea(true);
			int crystal = Player.status.crystal;

			FallBesideTheOgre();
			Assert.StartsWith("Revive", DialogText());

			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 10", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");
			Assert.False(Me.IsDead());
			Assert.Equal(crystal - 50, Player.status.crystal);
			Assert.IsType<StageManagerStatePlaying>(Singleton<StageManager>.I.StateContext.CurrentState);
		}

		[Fact]
		public void AMemberCalledInFromItsPanelIsTheOneTheUserDrivesAndTheOneLeavingLeavesTheField()
		{
			SignInToArea();
			StartOgreQuestFromArea();
			Player leader = Me;

			Do("click UI_InGamePlayer(Clone) Player2", "wait 90");
			Assert.Equal("Mage", Me.unit.Card.name);
			Assert.False(leader.gameObject.activeSelf);

			Vector3 start = Me.myTransform.position;
			Do("gesture DragStart 300 300", "gesture Drag 400 300", "wait 15", "gesture DragEnd 400 300");
			Assert.True(Me.myTransform.position.x > start.x + 1f);
			// the Mage's homing shot in slot 1
			Do("click UI_SkillButton01", "wait 5");
			Assert.Equal(3000011, Me.GetCurrentSkillId());
		}

		[Fact]
		public void ADragOnTheScreenRunsTheCharacterItsWayUntilTheFingerLifts()
		{
			StartQuest(0, "Defeat the goblins", true);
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
		public void AutoPlayFightsWithTheCharactersActionSkillsToo()
		{
			// alone against the ogre, with full SP: auto play uses the swordsman's action skills, not only his attacks
			StartQuest(1, "Defeat the ogre", true);
			Do("click UI_AutoPlayButton(Clone)");
			bool used = false;
			for (int i = 0; i < 300 && !used; i++)
			{
				Do("wait 1");
				used = Me.IsActionSkill(Me.GetCurrentSkillId());
			}
			Assert.True(used);
		}

		[Fact]
		public void ATapOnTheFieldAttacksTheMonsterInFront()
		{
			StartQuest(1, "Defeat the ogre", true);
			var ogre = Singleton<CharacterManager>.I.GetEnemies(false)[0];

			Do("gesture ShortTap 568 320", "wait 30");

			// sword attack 1 (100%) of 420 less the ogre's defence
			Assert.Equal(12000 - 405, ogre.Hp);
		}

		[Fact]
		public void ThePauseMenuStopsTheBattleAndClosingItResumes()
		{
			StartQuest(0, "Defeat the goblins", true);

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
			StartQuest(1, "Defeat the ogre", true);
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
			StartQuest(3, "Clear the floors in time");

			Do("click UI_AutoPlayButton(Clone)");
			for (int i = 0; i < 600 && Commands.Find("UI_ResultTowerTimeAttack(Clone)/Anchor") == null; i++) Do("wait 1");
			// a tap on the background as the result slides in skips the count of the time left and the slides
			Do("click UI_ResultTowerTimeAttack(Clone)/Button (BG)", "wait 50");

			// cleared with more than 50 of its 60 seconds left: the top grade of the tower's six
			Assert.NotNull(Commands.Find("UI_ResultTowerTimeAttack(Clone)/Anchor/Grade/Texture Grade 6"));
			Assert.Equal("1", Find<UILabel>("FloorValue/Label Floor").text);
			Do("wait 300");
			Assert.Equal("item_2", Find<UITexture>("Card/UI_ResultDropItem(Clone)/Icon").mainTexture.name);
			Assert.Equal("drop_frame_6", Find<UISprite>("Card/UI_ResultDropItem(Clone)/Frame").spriteName);

			// the tower's clear opens the quest it makes appear
			Do("click UI_ResultTowerTimeAttack(Clone)/Anchor/Button OK", "wait 200", "click UI_AreaLocation(Clone)3", "wait 90");
			Assert.Equal("Dragon Peak", Find<UILabel>("UI_QuestListItem0/PageName/Label Name").text);
		}

		[Fact]
		public void RetiringFromThePauseMenuEndsThePlayOnTheServerAndReturnsToTheArea()
		{
			StartQuest(0, "Defeat the goblins");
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
			StartQuest(0, "Defeat the goblins", true);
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

	/// <summary>A player who spent their crystals: on a server of their own, so the others keep theirs.</summary>
	public class ContinueWithoutCrystalsTests : BattleFlowTest
	{
		public ContinueWithoutCrystalsTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheContinueOffersAPurchaseThatEndsUnpaidAndRetiringReturnsToTheArea()
		{
			SignInToArea();
			// the player spends their 3000 crystals on six draws of ten
			Do("click Button (btn_bottom_gacha)", "wait 90");
			for (int i = 0; i < 6; i++)
				Do("click UI_GachaCharaCrystal0/Buttons/Eleven/Gacha Eleven Button", "wait 30", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 60", "click Button Back", "wait 10");
			Do("click Button (btn_bottom_quest)", "wait 120");
			// alone: the helper's whole chain of attacks fells the ogre before a party grown by the draws has fallen
			StartOgreQuestFromArea(true);
			FallBesideTheOgre();

			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 10", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CMN_CRYSTAL_SHORTAGE_AND_BUY), DialogText());
			// the crystal shop asks for the birthday first, then the store takes no payment
			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30", "click UI_InputBirthday(Clone)/Sprite BG/Button OK", "wait 10",
				"click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30", "click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");
			// the list's first row: 100 crystals
			Do("click UI_PurchaseList(Clone)/Button BG#1", "wait 10");
			Assert.Equal(new[] { "crystal_100" }, Billing.Requested);
			Assert.Equal(0, Player.status.crystal);

			Do("click UI_Purchase(Clone)/Button Close", "wait 30");
			Assert.StartsWith("Revive", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button No", "wait 10");
			Assert.Equal("Return to the title screen.", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button Yes", "wait 200");
			// the failed quest's first hint, then the area
			Assert.Equal("Hint: level up your characters at the inn to make them stronger.", DialogText());
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 100");
			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
		}
	}
}
