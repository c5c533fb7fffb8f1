using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SkillTests : FrameTest
	{
		/// <summary>The player fires the skill as its button does; the skill's action shoots what it shoots.</summary>
		static void InvokeSkill(BattleStage stage, int skillId)
		{
			((UserController)stage.Player.controller).InvokeSkill(skillId, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(1);
		}

		static List<Character> Enemies()
		{
			return Singleton<CharacterManager>.I.GetEnemies(false);
		}

		[Fact]
		public void AChaseBulletTurnsTowardTheMonsterHitsItAndEnds()
		{
			var stage = BattleStage.Open();
			stage.Monster.myTransform.position = new Vector3(4f, 0f, 4f);

			InvokeSkill(stage, 3000011);
			var bullet = Object.FindObjectOfType<KR3DChaseBulletController>();
			Assert.NotNull(bullet);
			FrameLoop.Run(2);
			Vector3 toMonster = (stage.Monster.myTransform.position - bullet.transform.position).normalized;
			Assert.True(Vector3.Dot(bullet.transform.forward, toMonster) > 0.99f);

			FrameLoop.Run(30);

			// homing shot (100%, magic): 420 less 25
			Assert.Equal(3000 - 395, stage.Monster.Hp);
			Assert.True(bullet == null);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void APenetratingBulletHitsEveryMonsterInItsWay()
		{
			var stage = BattleStage.Open(BattleStage.Quest.Replace(@"{""id"": 1, ""spawnId"": 1, ""smonId"": 1}", @"{""id"": 1, ""spawnId"": 1, ""smonId"": 1}, {""id"": 2, ""spawnId"": 1, ""smonId"": 1}"));
			List<Character> monsters = Enemies();
			monsters[1].myTransform.position = new Vector3(0f, 0f, 4f);

			InvokeSkill(stage, 3000016);
			var bullet = Object.FindObjectOfType<KRPenetrateMagicBulletController>();
			FrameLoop.Run(20);

			Assert.Equal(3000 - 395, monsters[0].Hp);
			Assert.Equal(3000 - 395, monsters[1].Hp);
			Assert.True(bullet != null);
		}

		[Fact]
		public void AHookShotPullsTheMonsterItCaught()
		{
			var stage = BattleStage.Open();
			InvokeSkill(stage, 3000012);

			FrameLoop.Run(10);
			// hook (50%): 210 less 25
			Assert.Equal(3000 - 185, stage.Monster.Hp);

			FrameLoop.Run(40);
			Assert.True(stage.Monster.myTransform.position.z < 1.5f);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ShadowClonesAppearShootWithThePlayerAndAreCrushedByABite()
		{
			var stage = BattleStage.Open();
			var user = (UserController)stage.Player.controller;

			user.InvokeSkill(3000014, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30);
			Assert.NotNull(stage.Player.GetStatus(Refer.Status.ShadowClone));
			Assert.Equal(2, stage.Player.GetComponentsInChildren<ShadowClone>().Length);

			// the player's cut lands; each clone shoots at the slime (50%: 210 less 25) a bullet of the clones' skill
			Gesture.ShortTap(Vector2.zero);
			FrameLoop.Run(8);
			var bullets = Object.FindObjectsOfType<BulletController>();
			Assert.Equal(2, bullets.Length);
			Assert.All(bullets, b => Assert.Equal(3000014, b.SkillId));
			FrameLoop.Run(22);
			Assert.Equal(3000 - 395 - 2 * 185, stage.Monster.Hp);

			// a bite reaches both clones
			stage.Monster.Skill(5000001);
			FrameLoop.Run(40);
			Assert.Empty(stage.Player.GetComponentsInChildren<ShadowClone>());
			Assert.Null(stage.Player.GetStatus(Refer.Status.ShadowClone));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AJustDodgeColliderTellsOfTheAttackThatComesIntoIt()
		{
			var stage = BattleStage.Open();
			var dodge = new GameObject("JustDodgeCollider");
			dodge.transform.SetParent(stage.Player.myTransform, false);
			dodge.AddComponent<SphereCollider>().isTrigger = true;
			dodge.AddComponent<Rigidbody>().isKinematic = true;
			var attackers = new List<StageObject>();
			dodge.AddComponent<JustDodgeCollider>().onTriggerEnter = c =>
			{
				AttackCollision attack = c.GetComponent<AttackCollision>();
				if (attack != null) attackers.Add(attack.Attacker);
			};

			stage.Monster.Skill(5000001);
			FrameLoop.Run(40);

			Assert.Equal(new StageObject[] { stage.Monster }, attackers);
		}
	}

	/// <summary>A new player's own units lead into the Ogre Den with their skills on the battle's skill buttons.</summary>
	public class SkillButtonTests : GameTest
	{
		public SkillButtonTests(ServerFixture fixture) : base(fixture) { }

		static Player Me { get { return Singleton<CharacterManager>.I.myChara as Player; } }

		static Character Ogre { get { return Singleton<CharacterManager>.I.GetEnemies(false)[0]; } }

		/// <summary>
		/// From the title: the inn's party edit puts the named unit first (the leader and the unit leave the
		/// party, the unit comes back first), then the area's Ogre Den starts without a helper, so only the player hits the ogre.
		/// </summary>
		static string Label(int row)
		{
			return Find<UILabel>("UI_UnitListItem" + row + "/m_LabelName").text;
		}

		void FightTheOgreLedBy(string name)
		{
			SignInToArea();
			Do("click Button (btn_bottom_deck)", "wait 90", "click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button DeckEdit", "wait 10");
			var rows = new List<string> { Label(0), Label(1), Label(2) };
			string leader = "click UI_UnitListItem" + rows.IndexOf(Player.CurrentDeck.HandUnits[0].Name), unit = "click UI_UnitListItem" + rows.IndexOf(name);
			if (leader != unit) Do(leader, unit, unit);
			Do("click Button OK", "wait 10", "click Button (btn_bottom_quest)", "wait 120");
			Do(StartFromArea(1, true));
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10");
			Assert.Equal(name, Me.unit.Card.name);
		}

		[Fact]
		public void EachSkillButtonPlaysItsSlotsSkillOnceHoweverQuicklyItIsPressed()
		{
			// the Mage's homing shot (30 SP), penetrating shot (40) and cooking (40) in slots 1 to 3
			FightTheOgreLedBy("Mage");

			var played = new List<int>();
			foreach (int button in new[] { 1, 2, 3 })
			{
				Do("click UI_SkillButton0" + button, "click UI_SkillButton0" + button);
				Assert.Contains("the tap reached nothing: UI_SkillButton0" + button, Output.ToString());
				played.Add(Me.GetCurrentSkillId());
				Do("wait 30");
			}

			Assert.Equal(new[] { 3000011, 3000016, 3000013 }, played);
			Assert.Equal(150 - 30 - 40 - 40, (int)Me.Sp);
			Assert.NotNull(Me.GetStatus(Refer.Status.KRCookingBuff));
		}

		[Fact]
		public void TheCooksHitOnTheMonsterMakesALunchThatGivesItsBuffToTheCookWhoTakesIt()
		{
			// the Mage's cooking in slot 3, then a tap: her shot's hit on the ogre makes a lunch at her feet
			FightTheOgreLedBy("Mage");
			Do("click UI_SkillButton03", "wait 30", "gesture ShortTap 568 320", "wait 10");
			var lunch = Object.FindObjectOfType<KRCookingBuffBulletController>();
			Assert.NotNull(lunch);
			Assert.Null(Me.GetStatus(Refer.Status.AtkUp));

			// once it may be taken (0.5 s), the cook standing on it takes it: attack up
			Do("wait 20");
			Assert.NotNull(Me.GetStatus(Refer.Status.AtkUp));
			Assert.True(lunch == null);
		}

		[Fact]
		public void TheHookPullsOnceAndItsActionEndsAfterItsTime()
		{
			// the Lancer's hook (20 SP, a tenth less by his own leader skill) in slot 1
			FightTheOgreLedBy("Lancer");

			Do("click UI_SkillButton01", "wait 60");
			// hook (50%) of 470 less the ogre's defence; the 3 s action plays on
			Assert.Equal(12000 - 210, Ogre.Hp);
			Assert.True(Me.IsActingAction());

			Do("wait 40");
			Assert.False(Me.IsActingAction());
			Assert.Equal(12000 - 210, Ogre.Hp);
			Assert.Equal(110 - 18, (int)Me.Sp);
		}

		[Fact]
		public void ALineDrawnOverTheMonsterCutsIt()
		{
			// the Lancer's line slash in slot 3
			FightTheOgreLedBy("Lancer");
			Do("click UI_SkillButton03", "wait 5");

			// a stroke 2 m long is too short; one 6 m long cuts through the ogre, where the field camera shows it
			Camera camera = Singleton<CameraManager>.I.root3D;
			System.Func<float, string> at = x => { Vector3 p = camera.WorldToScreenPoint(Ogre.myTransform.position + Vector3.right * x); return (int)p.x + " " + (int)p.y; };
			Do("gesture TouchDown " + at(-1f), "gesture TouchUp " + at(1f), "wait 10");
			Assert.Equal(12000, Ogre.Hp);
			Do("gesture TouchDown " + at(-3f), "gesture Touch " + at(0f), "gesture TouchUp " + at(3f), "wait 10");

			// line slash (150%) of 470 less the ogre's defence; the line attack ends with the skill's action
			Assert.Equal(12000 - 660, Ogre.Hp);
			Do("wait 80");
			Assert.Null(Me.GetComponent<DrawLineAttack>());
		}

		[Fact]
		public void ALineCutOffByItsMembersFallEndsWithIt()
		{
			// the ogre's blows, one each 2 s, through a first line slash and a while after it leave the Lancer one blow from falling in the second
			FightTheOgreLedBy("Lancer");
			Do("click UI_SkillButton03", "wait 150", "click UI_SkillButton03", "wait 5");
			var line = Me.GetComponent<DrawLineAttack>();
			Assert.NotNull(line);
			// the Lancer falls before the 3 s action is over
			for (int i = 0; i < 16 && !Me.IsDead(); i++) Do("wait 5");

			// its fall ends the action, and the line with it: it lets go of the touches and leaves
			Assert.True(Me.IsDead());
			Assert.True(line == null);
		}
	}
}
