using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BattleTests : FrameTest
	{
		/// <summary>The user taps the screen: the next normal attack of the combo.</summary>
		static void Tap(BattleStage stage)
		{
			((UserController)stage.Player.controller).OnShortTap(Vector2.zero);
			FrameLoop.Run(30);
		}

		[Fact]
		public void APlayersNormalAttackTakesTheMonstersHp()
		{
			var stage = BattleStage.Open();

			Tap(stage);

			// sword attack 1 (100%): attack 420 less half the slime's defence 50
			Assert.Equal(3000 - 395, stage.Monster.Hp);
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
	}
}
