using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Two game clients against one server stand-in: this test's client and a second host process.</summary>
	public class CoopTests : GameTest
	{
		public CoopTests(ServerFixture fixture) : base(fixture) { }

		static int s_Players;

		/// <summary>A new player names themselves and opens the co-op portal.</summary>
		static string[] ToPortal(string name)
		{
			return new[] { "click Button (btn_start)", "wait 60", "type Input Name " + name, "click Toggle Agreement",
				"click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK", "wait 120", "click Button (btn_bottom_portal)", "wait 60" };
		}

		void StartFirst(string name)
		{
			Environment.SetEnvironmentVariable("SIGNIN_LOCAL_ID", "coop-a" + (++s_Players));
			Game.Start();
			Do(ToPortal(name));
		}

		static SecondClient StartSecond(string name)
		{
			var second = new SecondClient("coop-b" + (++s_Players));
			second.Do(ToPortal(name));
			return second;
		}

		/// <summary>Picks a quest in the open quest selector.</summary>
		void ClickQuest(string name)
		{
			var item = UnityEngine.Object.FindObjectsOfType<UI_QuestListItem>().First(i => i.gameObject.activeInHierarchy && i.m_Quest.name == name);
			UICamera.Click(item.transform.Find("Button BG").gameObject);
			Do("wait 30");
		}

		static CoopManager Coop { get { return Singleton<CoopManager>.I; } }

		[Fact]
		public void ARoomOpenedByOnePlayerIsInTheOthersRoomList()
		{
			StartFirst("Ann");
			Do("click Button Create", "wait 5");
			ClickQuest("Goblin Raid");
			Assert.True(Coop.IsInLobby());
			Assert.True(Coop.IsHostPlayer());

			using (var second = StartSecond("Bob"))
			{
				string screen = second.Screen();
				Assert.Contains("RoomListItem(Clone)", screen);
				Assert.Contains("[\"Goblin Raid\"]", screen);
				Assert.Contains("[\"Ann\"]", screen);
			}
		}
	}
}
