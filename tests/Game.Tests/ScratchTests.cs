using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class ScratchTests : FrameTest
	{
		readonly ITestOutputHelper o;
		public ScratchTests(ITestOutputHelper o) { this.o = o; }
		[Fact]
		public void Open()
		{
			var stage = BattleStage.Open();
			stage.Player.Skill(3000015);
			var line = stage.Player.gameObject.AddComponent<DrawLineAttack>();
			line.Setup(new object[] { 0, 15, 50, -1, 0.2f, 0, 0.8f }, stage.Player, new SkillCameraAnimePlayer(), null, null);
			o.WriteLine("cur " + stage.Player.currentAttack?.attackId + " pause " + InGameManager.I.IsDuringPause);
			var b = stage.Player.Shoot(0, 15, 0f, 0f);
			o.WriteLine("bullet " + b);
			Gesture.TouchDown(new Vector2(0f, 0f));
			Gesture.Touch(new Vector2(0f, 3f));
			Gesture.TouchUp(new Vector2(0f, 5f));
			FrameLoop.Run(10);
			o.WriteLine("hp " + stage.Monster.Hp);
			foreach (var e in FrameLoop.Exceptions) o.WriteLine(e.ToString());
		}
	}
}
