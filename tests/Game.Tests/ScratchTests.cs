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
			foreach (var c in Singleton<CharacterManager>.I.characters) o.WriteLine(c.name + " " + c.GetType() + " " + c.transform.position + " fwd " + c.transform.forward + " hp " + c.Hp + "/" + c.MaxHp + " state " + c.StateContext?.CurrentState + " active " + c.gameObject.activeInHierarchy);
			foreach (var l in UnityEngine.Object.FindObjectsOfType<UI_Life>()) o.WriteLine("life " + l.label.text);
		}

		[Fact]
		public void Open()
		{
			Singleton<GlobalDataManager>.I.m_Helper = null;
			var s = BattleStage.Open(helper: BattleStage.Friend);
			s.Player.Hp = 500;
			((UserController)s.Player.controller).InvokeSkill(3000003, CharacterStateAction.SKILL_TYPE.ACTION_SKILL);
			FrameLoop.Run(10);
			Dump();
		}
	}
}
