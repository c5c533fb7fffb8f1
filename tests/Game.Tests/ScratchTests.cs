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
			var s = BattleStage.Open();
			var user = (UserController)s.Player.controller;
			user.InvokeSkill(3000014, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30);
			o.WriteLine("orig " + s.Player.IsOriginal + " sa " + s.Player.IsStandalone + " mode " + s.Player.CoopMode);
			user.OnShortTap(Vector2.zero);
			for (int i = 0; i < 10; i++) { FrameLoop.Run(3);
				foreach (var b in UnityEngine.Object.FindObjectsOfType<BulletController>()) o.WriteLine(i + " bullet " + b.transform.position + " fwd " + b.transform.forward);
				o.WriteLine("hp " + s.Monster.Hp);
			}
			foreach (var e in FrameLoop.Exceptions) o.WriteLine(e.ToString());
		}
	}
}
