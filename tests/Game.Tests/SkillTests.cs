using System.Collections.Generic;
using System.Linq;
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

			// the player's cut lands; each clone shoots at the slime (50%: 210 less 25)
			user.OnShortTap(Vector2.zero);
			FrameLoop.Run(30);
			Assert.Equal(3000 - 395 - 2 * 185, stage.Monster.Hp);

			// a bite reaches both clones
			stage.Monster.Skill(5000001);
			FrameLoop.Run(40);
			Assert.Empty(stage.Player.GetComponentsInChildren<ShadowClone>());
			Assert.Null(stage.Player.GetStatus(Refer.Status.ShadowClone));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void TheCookingBuffsLunchGivesItsBuffToTheFriendWhoTakesIt()
		{
			var stage = BattleStage.Open();
			((UserController)stage.Player.controller).InvokeSkill(3000013, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30);
			var cooking = (CharacterStatusKRCookingBuff)stage.Player.GetStatus(Refer.Status.KRCookingBuff);

			// a lunch for the slime, set down at the cook's feet
			cooking.CreateLunch(stage.Monster);
			var lunch = Object.FindObjectOfType<KRCookingBuffBulletController>();
			Assert.NotNull(lunch);
			Assert.Null(stage.Player.GetStatus(Refer.Status.AtkUp));

			// once it may be taken (0.5 s), the cook standing on it takes it: attack up
			FrameLoop.Run(30);
			Assert.NotNull(stage.Player.GetStatus(Refer.Status.AtkUp));
			Assert.True(lunch == null);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void TheCooksCrushPacketTakesThatLunchAwayOnAnotherClient()
		{
			var stage = BattleStage.Open();
			InvokeSkill(stage, 3000013);
			FrameLoop.Run(30);
			var cooking = (CharacterStatusKRCookingBuff)stage.Player.GetStatus(Refer.Status.KRCookingBuff);
			cooking.CreateLunch(stage.Monster);
			cooking.CreateLunch(stage.Monster);
			FrameLoop.Run(2);
			var lunches = Object.FindObjectsOfType<KRCookingBuffBulletController>();
			var old = lunches.First(l => l.Id == 0);

			// the cook's client replaced its first lunch: the packet takes it away here too
			stage.Player.HandleCoopEvent(new Coop_Model_PumpkinBomCrush { bodyId = 0 });
			FrameLoop.Run(1);
			Assert.True(old == null);
			Assert.Single(Object.FindObjectsOfType<KRCookingBuffBulletController>());
			Assert.Single(stage.Player.bullets);
		}

		[Fact]
		public void ALineDrawnOnTheStageBurstsAlongItsLength()
		{
			var stage = BattleStage.Open();
			// the skill starts the line attack: bullet 15, width 50% of the length, no tutorial effect, 0.2 s between lines, hit 0
			InvokeSkill(stage, 3000015);
			var line = stage.Player.GetComponent<DrawLineAttack>();
			Assert.NotNull(line);

			// the skill's camera looks down on the stage; the finger draws over the ground
			Camera camera = Singleton<CameraManager>.I.root3D;
			camera.transform.position = new Vector3(0f, 10f, 2.5f);
			camera.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
			System.Func<float, Vector2> over = z => camera.WorldToScreenPoint(new Vector3(0f, 0f, z));

			// a stroke of 2 m is too short
			Gesture.TouchDown(over(0f));
			Gesture.TouchUp(over(2f));
			FrameLoop.Run(10);
			Assert.Equal(3000, stage.Monster.Hp);

			// a stroke of 5 m through the slime: line slash (150%) 630 less 25
			Gesture.TouchDown(over(0f));
			Gesture.Touch(over(3f));
			Gesture.TouchUp(over(5f));
			FrameLoop.Run(10);
			Assert.Equal(3000 - 605, stage.Monster.Hp);

			// the line attack ends with the skill's action (3 s)
			FrameLoop.Run(90);
			Assert.True(line == null);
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
}
