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
		void Dump() {
			foreach (var e in FrameLoop.Exceptions) o.WriteLine(e.ToString().Substring(0, Math.Min(1500, e.ToString().Length)));
			FrameLoop.Exceptions.Clear();
			foreach (var c in Singleton<CharacterManager>.I.characters) o.WriteLine(c.name + " " + c.GetType() + " " + c.transform.position + " fwd " + c.transform.forward + " hp " + c.Hp + "/" + c.MaxHp + " state " + c.StateContext?.CurrentState);
		}

		[Fact]
		public void Open()
		{
			var s = BattleStage.Open();
			s.Monster.StateContext.SetState(new CharacterStateGuard(s.Monster), true);
			Dump();
			var uc = s.Player.controller as UserController;
			uc.OnShortTap(Vector2.zero);
			for (int i = 0; i < 10; i++) { FrameLoop.Run(1); Dump(); }
		}
	}
}
