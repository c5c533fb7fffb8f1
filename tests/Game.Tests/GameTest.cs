using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game server stand-in in its own process, one for each test class.</summary>
	public sealed class ServerFixture : IDisposable
	{
		public readonly ServerProcess Server = ServerProcess.Start();
		public void Dispose() { Server.Dispose(); }
	}

	/// <summary>A test that drives the game the way the host does: start, frames, clicks and typing.</summary>
	public abstract class GameTest : FrameTest, IClassFixture<ServerFixture>
	{
		protected readonly Commands Game;
		protected readonly StringWriter Output = new StringWriter();

		protected GameTest(ServerFixture fixture)
		{
			NetworkManager.APP_HOST = fixture.Server.Url;
			PlayerPrefs.DeleteAll();
			Game = new Commands(Output);
		}

		/// <summary>
		/// From the host's start to the area: a new player names themselves; the login stamp that the area
		/// shows on the day's first visit is closed, and any bonus dialog after it.
		/// </summary>
		protected void SignInToArea()
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60");
			if (Commands.Find("Input Name") != null)
				Do("type Input Name Hero", "click Toggle Agreement", "click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK");
			Do("wait 180");
			if (Commands.Find("UI_LoginStamp(Clone)/Button Close") != null) Do("click UI_LoginStamp(Clone)/Button Close", "wait 60");
			if (Commands.Find("UI_Dialog(Clone)/Anchor/Button OK") != null) Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");
		}

		/// <summary>Runs host commands, one per line.</summary>
		protected void Do(params string[] lines)
		{
			foreach (var line in lines) Game.Execute(line);
		}

		protected static T Find<T>(string name) where T : Component
		{
			var go = Commands.Find(name);
			return go == null ? null : go.GetComponent<T>();
		}
	}
}
