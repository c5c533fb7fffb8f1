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
				o.WriteLine(tag + " t=" + Time.time.ToString("0.00") + " " + c.name + " " + c.GetType() + " act " + c.gameObject.activeSelf + " " + c.transform.position + " hp " + c.Hp + "/" + c.MaxHp + " dead " + c.IsDead() + " state " + c.StateContext?.CurrentState + " " + st);
			}
			o.WriteLine("stage state " + Singleton<StageManager>.I.StateContext.CurrentState + " enemies " + Singleton<CharacterManager>.I.GetEnemies(false).Count);
		}

		[Fact]
		public void Open()
		{
			var s = BattleStage.Open();
			s.Monster.Hp = 300;
			((UserController)s.Player.controller).OnShortTap(Vector2.zero);
			FrameLoop.Run(30);
			Dump("killed");
			FrameLoop.Run(90);
			Dump("later");
		}
		[Fact]
		public void Open2()
		{
			var s = BattleStage.Open();
			s.Player.Hp = 10;
			s.Monster.Skill(5000001); FrameLoop.Run(40);
			Dump("bitten");
			FrameLoop.Run(60);
			Dump("later");
			Singleton<StageManager>.I.RevivePlayer(0, false, null);
			FrameLoop.Run(10);
			Dump("revived");
		}
	}
}
