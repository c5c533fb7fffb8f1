using System;
using System.IO;
using System.Linq;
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
			Billing.Reset();
			Game = new Commands(Output);
		}

		/// <summary>The player the client holds.</summary>
		protected static PlayerModel.Param Player { get { return Singleton<GlobalDataManager>.I.m_Player; } }

		/// <summary>The common dialog's text, or null when none shows.</summary>
		protected static string DialogText()
		{
			var label = Find<UILabel>("UI_Dialog(Clone)/Anchor/Label Body");
			return label == null ? null : label.text;
		}

		protected const string Title = "click Button (btn_start)";
		const string CloseStamp = "click UI_LoginStamp(Clone)/Button Close", CloseDialog = "click UI_Dialog(Clone)/Anchor/Button OK";
		/// <summary>The OK of the present that a new player's name earned, which the area shows after the day's bonus.</summary>
		protected const string ClosePresent = "click UI_TutorialPresentDialog(Clone)/Anchor/Button OK";

		/// <summary>A new player's name entry, terms ticked.</summary>
		protected static string[] Naming(string name)
		{
			return new[] { "type Input Name " + name, "click Toggle Agreement", "click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK" };
		}

		/// <summary>The host's commands that take a new player from the title to the area: the name, then the day's login stamp closed with its bonus dialog.</summary>
		public static string[] NewPlayerToArea(string name)
		{
			return new[] { Title, "wait 60" }.Concat(Naming(name)).Concat(new[] { "wait 180", CloseStamp, "wait 60", CloseDialog, "wait 30" }).ToArray();
		}

		/// <summary>
		/// The host's commands that start a quest from the area: its place on the map, the top quest of the place's list, the first helper
		/// (or, alone, the row after the seed's one helper: "no helper", which the seed's first quests offer), the start.
		/// </summary>
		public static string[] StartFromArea(int location, bool alone = false)
		{
			return new[] { "click UI_AreaLocation(Clone)" + location, "wait 90", "click UI_QuestListItem0/Button BG", "wait 60", "click UI_FriendListItem" + (alone ? 1 : 0), "wait 60", "click PlaceDeck/BtnStart", "wait 120" };
		}

		/// <summary>
		/// From the host's start to the area: a new player names themselves (a later run signs straight in);
		/// the login stamp that the area shows on the day's first visit is closed, and any bonus dialog and present after it.
		/// </summary>
		protected void SignInToArea()
		{
			Game.Start();
			Do(Title, "wait 60");
			if (Commands.Find("Input Name") != null) Do(Naming("Hero"));
			Do("wait 180");
			if (Commands.Find(CloseStamp.Substring(6)) != null) Do(CloseStamp, "wait 60");
			if (Commands.Find(CloseDialog.Substring(6)) != null) Do(CloseDialog, "wait 30");
			if (Commands.Find(ClosePresent.Substring(6)) != null) Do(ClosePresent, "wait 30");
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
