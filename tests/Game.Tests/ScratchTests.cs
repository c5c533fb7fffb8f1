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
		void Dump(string tag = "") {
			foreach (var e in FrameLoop.Exceptions) o.WriteLine(e.ToString().Substring(0, Math.Min(1500, e.ToString().Length)));
			FrameLoop.Exceptions.Clear();
			foreach (var c in Singleton<CharacterManager>.I.characters) {
				string st = ""; foreach (var x in c.GetComponents<CharacterStatus>()) st += x.GetType().Name + "(" + x.timer.ToString("0.0") + ") ";
				o.WriteLine(tag + " t=" + Time.time.ToString("0.00") + " " + c.name + " " + c.transform.position + " hp " + c.Hp + "/" + c.MaxHp + (c is Player p ? " sp " + p.Sp : "") + " state " + c.StateContext?.CurrentState + " " + st);
			}
		}

		[Fact]
		public void Open()
		{
			var s = BattleStage.Open();
			s.Monster.Skill(5000003);
			for (int i = 0; i < 10; i++) { FrameLoop.Run(30); Dump("poison"); }
			((UserController)s.Player.controller).InvokeSkill(3000007, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30); Dump("slow");
			((UserController)s.Player.controller).InvokeSkill(3000008, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30); Dump("barrier");
			s.Monster.Skill(5000001); FrameLoop.Run(40); Dump("bite");
			s.Monster.Skill(5000001); FrameLoop.Run(40); Dump("bite");
			s.Monster.Skill(5000001); FrameLoop.Run(40); Dump("bite");
			((UserController)s.Player.controller).InvokeSkill(3000009, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30); Dump("immortal");
			((UserController)s.Player.controller).InvokeSkill(3000010, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(30); Dump("stealth");
		}
	}
}
