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
