using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests : FrameTest
	{
		/// <summary>The user taps the screen (the gesture plug-in's tap): the next normal attack of the combo.</summary>
		static void Tap(BattleStage stage)
		{
			Gesture.ShortTap(Vector2.zero);
			FrameLoop.Run(30);
		}

		[Fact]
		public void AMonsterBitesThePlayerInFrontOfItForTheDamageItsAttackComputes()
		{
			var stage = BattleStage.Open();
			stage.Monster.controller.isStopThinking = false;

			// idle for its AI's second, then the bite in its reach (the slime's range): one hit
			FrameLoop.Run(60);

			// bite (100%): the slime's attack 100 less half the player's defence 160
			Assert.Equal(1200 - 20, stage.Player.Hp);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ACriticalHitDealsHalfAgain()
		{
			var stage = BattleStage.Open();
			stage.Player.CriticalRate = 1f;

			Tap(stage);

			Assert.Equal(3000 - (int)(420 * 1.5f - 25), stage.Monster.Hp);
		}

		[Fact]
		public void AHitFromBehindDealsAQuarterMore()
		{
			var stage = BattleStage.Open();
			stage.Monster.TargetRotate = stage.Monster.myTransform.rotation = Quaternion.LookRotation(Vector3.forward);

			Tap(stage);

			Assert.Equal(3000 - (int)(420 * 1.25f - 25), stage.Monster.Hp);
		}

		[Fact]
		public void AGuardingMonsterFacingTheAttackTakesAFifth()
		{
			var stage = BattleStage.Open();
			stage.Monster.StateContext.SetState(new CharacterStateGuard(stage.Monster) { time = 1f }, true);

			Tap(stage);

			Assert.Equal(3000 - (int)(395 * 0.2f), stage.Monster.Hp);
		}

		[Fact]
		public void AnElementTheMonsterIsWeakToAddsToTheDamage()
		{
			var stage = BattleStage.Open();

			((UserController)stage.Player.controller).InvokeSkill(3000001, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30);

			// flame slash: 200% of 420 less 25, and fire 150 at 200% through the slime's fire block -50
			Assert.Equal(3000 - (840 - 25) - 450, stage.Monster.Hp);
		}

		static void Skill(BattleStage stage, int skillId)
		{
			((UserController)stage.Player.controller).InvokeSkill(skillId, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30);
		}

		static string[] HealNumbers()
		{
			return System.Array.ConvertAll(Object.FindObjectsOfType<UI_Life>(), l => l.label.text);
		}

		[Fact]
		public void ADrainingHitHealsTheAttackerByItsShareOfTheDamage()
		{
			var stage = BattleStage.Open();
			stage.Player.Hp = 500;

			Skill(stage, 3000003);

			// 120% of 420 less 25 is 479; effect 24 with num0 20 gives back 20.0% of it
			Assert.Equal(3000 - 479, stage.Monster.Hp);
			Assert.Equal(500 + 95, stage.Player.Hp);
			Assert.Equal(new[] { "+95" }, HealNumbers());
		}

		[Fact]
		public void ALifeStealIsCappedAndAZeroStealDrawsNoNumber()
		{
			var stage = BattleStage.Open();
			stage.Player.Hp = 500;

			// effect 267: a quarter of 395 is 98, capped at num2 50
			Skill(stage, 3000004);
			Assert.Equal(550, stage.Player.Hp);

			// effect 268 with num0 0: nothing to heal, no number
			FrameLoop.Run(30);
			Skill(stage, 3000006);
			Assert.Equal(550, stage.Player.Hp);
			Assert.Empty(HealNumbers());
		}

		[Fact]
		public void APartyDrainHealsTheFriendsOnTheStage()
		{
			var stage = BattleStage.Open(helper: BattleStage.Friend);
			stage.Player.Hp = 500;
			stage.Helper.Hp = 300;

			// effect 25 with num0 10: 10% of 395 to the attacker and the helper, whatever the hit's target
			Skill(stage, 3000005);

			Assert.Equal(539, stage.Player.Hp);
			Assert.Equal(339, stage.Helper.Hp);
		}

		[Fact]
		public void AnSpPoisonBiteDrainsSpEveryTwoSecondsUntilItWearsOff()
		{
			var stage = BattleStage.Open();

			// mind leech: SP poison build-up 100, 10 SP a tick, for 6 s
			stage.Monster.Skill(5000003);
			FrameLoop.Run(30);
			Assert.NotNull(stage.Player.GetStatus(Refer.Status.SpPoison));
			Assert.Equal(90, (int)stage.Player.Sp);

			FrameLoop.Run(60);
			Assert.Equal(80, (int)stage.Player.Sp);

			FrameLoop.Run(150);
			Assert.Null(stage.Player.GetStatus(Refer.Status.SpPoison));
			Assert.Equal(70, (int)stage.Player.Sp);
		}

		/// <summary>Metres the monster runs in one second.</summary>
		static float RunOneSecond(Monster monster)
		{
			Vector3 from = monster.myTransform.position;
			monster.MoveDirection = Vector3.forward;
			monster.MoveSpeed = monster.GetRunSpeed();
			FrameLoop.Run(30);
			monster.MoveSpeed = 0f;
			return Vector3.Distance(from, monster.myTransform.position);
		}

		[Fact]
		public void AFrostCutSlowsTheMonsterToHalfSpeedForFiveSeconds()
		{
			var stage = BattleStage.Open();

			Skill(stage, 3000007);

			Assert.NotNull(stage.Monster.GetStatus(Refer.Status.SpeedDown));
			Assert.Equal(1f, RunOneSecond(stage.Monster), 2);
			FrameLoop.Run(150);
			Assert.Null(stage.Monster.GetStatus(Refer.Status.SpeedDown));
			Assert.Equal(2f, RunOneSecond(stage.Monster), 2);
		}

		static void Bite(BattleStage stage)
		{
			stage.Monster.Skill(5000001);
			FrameLoop.Run(40);
		}

		[Fact]
		public void AnHpDamageBarrierTurnsTwoHitsIntoFixedDamage()
		{
			var stage = BattleStage.Open();

			// iron skin: each hit does 5, for two hits; a bite does 100 less half the defence 160
			Skill(stage, 3000008);
			Bite(stage);
			Bite(stage);
			Assert.Equal(1190, stage.Player.Hp);
			Assert.Null(stage.Player.GetStatus(Refer.Status.HpDamageBarrier));

			Bite(stage);
			Assert.Equal(1170, stage.Player.Hp);
		}

		[Fact]
		public void ImmortalKeepsOneHpUntilItWearsOff()
		{
			var stage = BattleStage.Open();
			Skill(stage, 3000009);
			stage.Player.Hp = 10;

			Bite(stage);
			Assert.Equal(1, stage.Player.Hp);
			Assert.False(stage.Player.IsDead());

			FrameLoop.Run(240);
			Assert.Null(stage.Player.GetStatus(Refer.Status.Immortal));
			Bite(stage);
			Assert.True(stage.Player.IsDead());
		}

		[Fact]
		public void StealthTakesThePlayerOffTheMonstersHate()
		{
			var stage = BattleStage.Open();
			// the monster senses the player
			Assert.True(stage.Monster.ContainsHateMap(stage.Player));

			Skill(stage, 3000010);
			Assert.False(stage.Monster.ContainsHateMap(stage.Player));
			Assert.True(stage.Player.IsActiveStealthShader);

			FrameLoop.Run(150);
			Assert.Null(stage.Player.GetStatus(Refer.Status.Stealth));
			Assert.False(stage.Player.IsActiveStealthShader);
		}

		[Fact]
		public void AMonsterGetsAngryAtItsTrigger()
		{
			// boss 92023 gets angry at half its HP, and faster
			var stage = BattleStage.Open(BattleStage.Quest.Replace(@"""monsterId"": 1, ""hp"": 3000", @"""monsterId"": 92023, ""hp"": 700"));
			var boss = stage.Monster;
			Assert.False(boss.IsAngry);

			Tap(stage);

			Assert.True(boss.IsAngry);
			Assert.True(((EnemyAIController)boss.controller).aiRuntimeController.GetBool("isAngry"));
			Assert.Equal(2.25f, boss.AttackSpeedRate);
		}

		[Fact]
		public void AnAngryMonsterCoolsDownAfterItsTime()
		{
			var stage = BattleStage.Open();
			stage.Monster.Angry(2f);
			Assert.True(stage.Monster.IsAngry);

			FrameLoop.Run(70);

			Assert.False(stage.Monster.IsAngry);
			Assert.False(((EnemyAIController)stage.Monster.controller).aiRuntimeController.GetBool("isAngry"));
		}

		/// <summary>The quest with its slime made monster 3 of the given behaviours, and more enemies and stages.</summary>
		static string QuestWith(string behaviours, string enemies = "", string stages = "")
		{
			return BattleStage.Quest
				.Replace(@"""monsterId"": 1, ""hp"": 3000", @"""monsterId"": 3, ""hp"": 3000")
				.Replace(@"{""id"": 1, ""spawnId"": 1, ""smonId"": 1}", @"{""id"": 1, ""spawnId"": 1, ""smonId"": 1, ""group"": 1, ""clusterId"": 10, ""val1"": 2}" + enemies)
				.Replace(@"""stageDatas"": [", @"""monsters"": [{""id"": 3, ""name"": ""Chaser"", ""behaviours"": [" + behaviours + @"]}, {""id"": 4, ""name"": ""Horn"", ""behaviours"": [1]}], ""stageDatas"": [" + stages);
		}

		[Fact]
		public void AChasingMonsterCannotBeAimedAt()
		{
			var stage = BattleStage.Open(QuestWith("8"));

			Assert.True(stage.Monster.HasBehaviour(MonsterBehaviour.BehaviourType.Chase));
			Assert.False(stage.Monster.IsTargetable);
			Assert.DoesNotContain(stage.Monster, Singleton<StageManager>.I.targetableObjects);
		}

		[Fact]
		public void AStageChangeMonsterTakesThePartyToItsNextStage()
		{
			var stage = BattleStage.Open(QuestWith("6", stages: @"{""stageId"": 2, ""mapId"": 1,
				""stageEnemies"": [{""id"": 5, ""spawnId"": 1, ""smonId"": 2}],
				""stageEnemyParams"": [{""smonId"": 2, ""monsterId"": 2, ""hp"": 900}]}, "));

			// its escape, whose action event is the stage change
			stage.Monster.Skill(5000004);
			FrameLoop.Run(25);

			Assert.Equal(2, stage.Manager.currentStageId);
			var enemies = Singleton<CharacterManager>.I.GetEnemies(false);
			Assert.Single(enemies);
			Assert.Equal(900, enemies[0].Hp);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ABossPartTakesItsOwnDamageAndFallsWithTheBoss()
		{
			// the horn: a part the boss pops at its cluster offset 1
			var stage = BattleStage.Open(QuestWith("", @", {""id"": 2, ""spawnId"": 1, ""smonId"": 2, ""appear"": 6, ""group"": 1, ""clusterId"": 11, ""val1"": 1, ""val2"": 1}")
				.Replace(@"""level"": 1}]", @"""level"": 1}, {""smonId"": 2, ""monsterId"": 4, ""hp"": 800, ""def"": 50}]"));
			var boss = stage.Monster;
			var part = Singleton<CharacterManager>.I.GetEnemies(false).Find(c => c != boss) as PartsMonster;
			Assert.NotNull(part);
			Assert.Contains(part, boss.GetPartialMonsters());
			boss.TargetRotate = boss.myTransform.rotation = Quaternion.LookRotation(Vector3.forward);

			Tap(stage);

			// the boss is hit from behind; a part takes no back attack
			Assert.Equal(3000 - (int)(420 * 1.25f - 25), boss.Hp);
			Assert.Equal(800 - 395, part.Hp);

			// a lethal hit's death
			boss.Death();
			FrameLoop.Run(1);

			Assert.True(boss.IsDead());
			Assert.True(part.IsDead());
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AMonsterWhoseHpRunsOutDies()
		{
			// two slimes, so that the stage goes on
			var stage = BattleStage.Open(BattleStage.Quest.Replace(@"{""id"": 1, ""spawnId"": 1, ""smonId"": 1}", @"{""id"": 1, ""spawnId"": 1, ""smonId"": 1}, {""id"": 2, ""spawnId"": 1, ""smonId"": 1}"));
			stage.Monster.Hp = 300;

			Tap(stage);

			Assert.True(stage.Monster.IsDead());
			Assert.IsType<CharacterStateDead>(stage.Monster.StateContext.CurrentState);
			Assert.Single(Singleton<CharacterManager>.I.GetEnemies(false));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AFallenPlayerIsRevivedByAContinue()
		{
			var stage = BattleStage.Open();
			stage.Player.Hp = 10;

			Bite(stage);

			Assert.True(stage.Player.IsDead());
			Assert.IsType<CharacterStateDead>(stage.Player.StateContext.CurrentState);
			// the party is down: the stage stops and offers a continue
			Assert.Equal(0f, Time.timeScale);

			Singleton<StageManager>.I.RevivePlayer(0, true, null);

			Assert.False(stage.Player.IsDead());
			Assert.Equal(stage.Player.MaxHp, stage.Player.Hp);
			Assert.IsType<CharacterStateIdle>(stage.Player.StateContext.CurrentState);
			Assert.Empty(FrameLoop.Exceptions);
		}
	}
}
