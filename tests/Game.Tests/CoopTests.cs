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
			[Fact]
		public void AMemberJoinsSeesTheQuestChangeChangesTheirUnitLeavesAndIsKicked()
		{
			StartFirst("Cat");
			Do("click Button Create", "wait 5");
			ClickQuest("Goblin Raid");
			using (var second = StartSecond("Dan"))
			{
				second.Do("click RoomListItem(Clone)", "wait 30");
				Assert.Contains("Name [\"Dan\"]", second.Screen());
				Do("wait 30");
				Assert.Equal("Dan", Coop.SlotList[1].clientInfo.userName);

				Do("click Button QuestChange", "wait 5");
				ClickQuest("Golem Gate");
				Assert.True(second.WaitFor("[\"Golem Gate\"]"));

				// the unit list: empty the slot, pick the third unit (the lancer, equipment set 3), OK
				second.Do("click Button Deck", "wait 5", "click Slot0/UI_UnitListItem(Clone)", "click UI_UnitListItem2", "click Button OK", "wait 30");
				Do("wait 160");
				Assert.Equal("3", Coop.SlotList[1].clientInfo.equipment.eid);

				second.Do("click Button Leave", "wait 30");
				Assert.Contains("Button Create", second.Screen());
				Do("wait 30");
				Assert.Null(Coop.SlotList[1].clientInfo);

				second.Do("wait 150", "click RoomListItem(Clone)", "wait 30");
				Do("wait 30", "click Player1/Info/Button Kick", "wait 30");
				Assert.Null(Coop.SlotList[1].clientInfo);
				second.Do("wait 30");
				Assert.Contains("Button Create", second.Screen());
			}
		}

		[Fact]
		public void WhenTheOwnerLeavesTheNextMemberOwnsTheRoom()
		{
			using (var second = StartSecond("Eve"))
			{
				second.Do("click Button Create", "wait 5", "click UI_QuestListItem(Clone)/Button BG", "wait 30");
				StartFirst("Fay");
				Do("click RoomListItem(Clone)", "wait 30");
				Assert.False(Coop.IsHostPlayer());
				Assert.Null(Commands.Find("Button Start"));

				second.Do("click Button Leave", "wait 30");
				Do("wait 60");
				Assert.True(Coop.IsHostPlayer());
				Assert.NotNull(Commands.Find("Button Start"));
				Assert.Null(Coop.SlotList[0].clientInfo);
			}
		}
	}
}
