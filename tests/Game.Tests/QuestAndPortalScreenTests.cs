/*
 * Drives the running game client through scripted UI steps to check screens reached from the area:
 * the item shop, the post-battle go-next screen, the town's evolution scenes, a quest list's
 * monster icon with high speed, the event tabs and room-number search, the co-op portal selector,
 * and joining another player's room. Each test signs in or creates a player, then issues `Do`
 * steps, which are clicks, typing and waits. It then asserts on found objects, label texts and
 * manager singletons. Every assert depends on the wait before it giving the screen time to open or
 * close.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ItemShopTests : GameTest
	{
		public ItemShopTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheShopsItemButtonOpensTheItemShopWhoseCrystalsOpenThePurchaseAndItsCloseGoesBackToTheShop()
		{
			SignInToArea();
			// Opening the item shop from the shop menu replaces that menu, so `UI_ShopKr` must be
			// gone. The crystal label shows the player's starting balance with a group separator.
			Do("click Button (btn_bottom_shop)", "wait 10", "click Button Item", "wait 10");
			Assert.Null(Commands.Find("UI_ShopKr(Clone)"));
			Assert.Equal("3,000", Find<UILabel>("UI_ItemShop(Clone)/Label Crystal").text);

			// The purchase screen opens over the item shop. After it closes, the shop's crystal
			// label must still be found, which shows the shop stayed underneath.
			Do("click UI_ItemShop(Clone)/Button Crystal", "wait 10");
			Assert.NotNull(Commands.Find("UI_Purchase(Clone)"));
			Do("click UI_Purchase(Clone)/Button Close", "wait 10");
			Assert.NotNull(Commands.Find("UI_ItemShop(Clone)/Label Crystal"));

			// Only closing the item shop itself brings the shop menu back.
			Do("click UI_ItemShop(Clone)/Button Close", "wait 10");
			Assert.Null(Commands.Find("UI_ItemShop(Clone)"));
			Assert.NotNull(Commands.Find("UI_ShopKr(Clone)"));
		}
	}

	public class GoNextUnitDetailTests : GameTest
	{
		public GoNextUnitDetailTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void APartyMemberTappedOnTheGoNextScreenShowsItsDetailWhichBackCloses()
		{
			SignInToArea();
			// Starts the first area's quest. The OK, autoplay and long wait let the battle finish,
			// and the result's OK leads on to the go-next screen.
			Do(StartFromArea(0));
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10", "click UI_AutoPlayButton(Clone)", "wait 300", "click UI_ResultGameTypeBase(Clone)/Button OK", "wait 90");

			// The third party row on go-next belongs to the Mage, whose detail opens on tap.
			Do("click Unit2/UI_UnitListItem(Clone)", "wait 10");
			Assert.Equal("Mage", Find<UILabel>("UI_UnitDetail(Clone)/m_LabelName").text);
			Do("click UI_UnitDetail(Clone)/Button Back", "wait 5");
			// After Back the detail is destroyed while the go-next deck's challenge button
			// remains, so the screen under it is unchanged.
			Assert.Null(Commands.Find("UI_UnitDetail(Clone)"));
			Assert.NotNull(Commands.Find("UI_AreaGoNext/Deck/Button (btn_challenge) Deck"));
		}
	}

	public class GodEvolutionAndMemoryTests : GameTest
	{
		public GodEvolutionAndMemoryTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>The evolution tree's menu, its cell of that card pressed; what the scene's acting holds.</summary>
		Transform PlayCell(int card, string acting)
		{
			// The evolve menu is reopened on every call, so `PlayCell` can be used again after
			// `TapBackToTown`.
			Do("click Building2", "wait 30", "click 20.EvolveBoxButton", "wait 30");
			// `card` indexes the menu's `Items`, and the row's `Button Item` child is clicked
			// directly. Cells 0 and 2 lead to different scenes below.
			UICamera.Click(Find<TownEvolMenu>("TownEvolMenu").Items[card].transform.Find("Button Item").gameObject);
			Do("wait 120");
			Assert.Null(Commands.Find("TownEvolMenu"));
			// The scene's `charaRoot` is returned, and callers check its first child, the model
			// that was loaded.
			return Commands.Find(acting + "(Clone)/charaRoot").transform;
		}

		void TapBackToTown()
		{
			// A short tap at the screen origin ends the playing scene, and the scene must then be
			// Town again.
			Gesture.ShortTap(Vector2.zero);
			Do("wait 120");
			Assert.Equal(OutGameManager.Scene.Town, Singleton<OutGameManager>.I.GetCurrentScene());
		}

		[Fact]
		public void TheLancersCellPlaysTheGodEvolutionTheSwordsmansTheMemoryCutsceneAndATapReturnsToTown()
		{
			SignInToArea();
			Do("click Button (btn_bottom_simcity)", "wait 120");

			// Cell 2 loads the `pc0003` evolution model and switches the scene to
			// `CharaSecondEvolu`.
			Assert.Equal("pc0003_evolu(Clone)", PlayCell(2, "CharaSecondEvolu").GetChild(0).name);
			Assert.Equal(OutGameManager.Scene.CharaSecondEvolu, Singleton<OutGameManager>.I.GetCurrentScene());
			TapBackToTown();

			// Cell 0 plays the memory scene instead. Its object is destroyed once town is back.
			Assert.Equal("pc0001_evolu(Clone)", PlayCell(0, "CharaMemoryEvent").GetChild(0).name);
			Assert.Equal(OutGameManager.Scene.CharaMemoryEvent, Singleton<OutGameManager>.I.GetCurrentScene());
			TapBackToTown();
			Assert.Null(Commands.Find("CharaMemoryEvent(Clone)"));
		}
	}

	public class QuestListIconAndHighSpeedTests : GameTest
	{
		public QuestListIconAndHighSpeedTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void DragonPeakListsItsMonsterIconAndPlaysInAutoWithTheHighSpeedButton()
		{
			// the tower's clear opens Dragon Peak
			SignInToArea();
			// Area 3's quest is the tower. Clearing it unlocks the next location checked below.
			Do(StartFromArea(3));
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10", "click UI_AutoPlayButton(Clone)");
			// Polls one wait at a time, at most 600 times, until the tower result's anchor exists.
			// A single fixed wait is not used here.
			for (int i = 0; i < 600 && Commands.Find("UI_ResultTowerTimeAttack(Clone)/Anchor") == null; i++) Do("wait 1");
			// The background click and a long wait come before the result's OK is clicked.
			Do("click UI_ResultTowerTimeAttack(Clone)/Button (BG)", "wait 350", "click UI_ResultTowerTimeAttack(Clone)/Anchor/Button OK", "wait 200");

			// Location 3 now lists the new quest first, with its monster's icon texture.
			Do("click UI_AreaLocation(Clone)3", "wait 90");
			Assert.Equal("Dragon Peak", Find<UILabel>("UI_QuestListItem0/PageName/Label Name").text);
			Assert.Equal("mns_00000103", Find<UITexture>("UI_QuestListItem0/MonsterIcons/Icon1/UI_MonsterIcon(Clone)/m_Icon").mainTexture.name);

			// Goes through the quest row, the first friend and the deck start. After the battle
			// dialog's OK, auto mode is already on.
			Do("click UI_QuestListItem0/Button BG", "wait 60", "click UI_FriendListItem0", "wait 60", "click PlaceDeck/BtnStart", "wait 120", "click UI_Dialog(Clone)/Anchor/Button OK", "wait 10");
			Assert.True(Singleton<InGameManager>.I.IsAutoMode);
			// The high speed button must set both the flag and a base speed of 2.
			Do("click UI_HighSpeedButton(Clone)", "wait 2");
			Assert.True(Singleton<InGameManager>.I.IsHighSpeedMode);
			Assert.Equal(2f, Singleton<InGameManager>.I.BaseSpeed);
		}
	}

	public class AreaEventTabAndRoomNumberTests : GameTest
	{
		public AreaEventTabAndRoomNumberTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheEventPlacesTabsSwitchToTheEventLocationWhoseQuestsOpenAndWhoseBackReturnsToTheListAndTheCoopButtonsRoomNumberFindsNoRoomForAnUnknownNumber()
		{
			SignInToArea();
			// The event list opens on tab 1, which holds no event row.
			Do("click Button AreaMenu", "wait 30", "click Button Event", "wait 60");
			Assert.NotNull(Commands.Find("Tabs/Tab1/On"));
			Assert.NotNull(Commands.Find("Tabs/Tab2/Off"));
			Assert.Null(Commands.Find("UI_EventLocationListItem(Clone)"));
			// Switching to tab 2 flips both tabs' On/Off children.
			Do("click Tab2", "wait 5");
			Assert.NotNull(Commands.Find("Tabs/Tab1/Off"));
			Assert.NotNull(Commands.Find("Tabs/Tab2/On"));

			// the seed's event location is in tab 2; its row opens its location with the event's quest
			Do("click UI_EventLocationListItem(Clone)", "wait 90");
			Assert.Equal("Harvest Fair", Find<UILabel>("PlaceLocation/LocationName/Label").text);
			Assert.Equal("Fair Goblins", Find<UILabel>("UI_QuestListItem0/PageName/Label Name").text);
			// its back returns to the event list, on its tab; the list's own back returns to the map
			Do("click PlaceLocation/BtnBack", "wait 90");
			Assert.NotNull(Commands.Find("Tabs/Tab2/On"));
			// Reopening the row from the list shows the back kept tab 2 and the same location.
			Do("click UI_EventLocationListItem(Clone)", "wait 90");
			Assert.Equal("Harvest Fair", Find<UILabel>("PlaceLocation/LocationName/Label").text);
			Do("click PlaceLocation/BtnBack", "wait 90", "click PlaceEventSelect/BtnBack", "wait 90");
			Assert.NotNull(Commands.Find("PlaceMap/3DRoot/UI_AreaLocation(Clone)0"));

			// Searches a room number that no lobby holds. The server's not-found error code
			// appears in the dialog body.
			Do("click Button AreaMenu", "wait 30", "click Button Coop", "wait 60", "type PlaceSearchNum/Root/Input R9999", "click BtnSearch", "wait 30");
			Assert.Contains("ERR_COOP_SEARCH_NOT_FOUND_LOBBY", Find<UILabel>("UI_Dialog(Clone)/Anchor/Label Body").text);
			// After OK and the search screen's back, that screen is destroyed and the area map is
			// shown.
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10", "click PlaceSearchNum/Root/BtnBack", "wait 60");
			Assert.Null(Commands.Find("PlaceSearchNum"));
			Assert.NotNull(Commands.Find("PlaceMap/3DRoot/UI_AreaLocation(Clone)0"));
		}
	}

	public class CoopPortalSelectorTests : GameTest
	{
		public CoopPortalSelectorTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheSelectorsTalkQuestOpensItsRoomWhoseMonsterInfoListsTheCharactersStrongAgainstItsMonsters()
		{
			SignInToArea();
			// Create on the portal opens the selector, whose talk quest row is checked by name.
			Do("click Button (btn_bottom_portal)", "wait 60", "click Button Create", "wait 5");
			Assert.Equal("Tale of the Fort", Find<UILabel>("UI_QuestListTalkItem(Clone)/Label Name").text);
			Do("click UI_QuestListTalkItem(Clone)/Button BG", "wait 30");
			// Tapping the row creates a room. Its lobby's quest id must be that quest's id.
			Assert.Equal(50103, Singleton<CoopManager>.I.Room.result.userLobby.questInfo.questId);

			// the goblins are weak to fire: the Swordsman
			Do("click Button MonsterInfo", "wait 10", "click Button Card", "wait 10");
			// The missing `Label NotInfo` means the monster info list has entries.
			Assert.Null(Commands.Find("UI_MonsterInfoList(Clone)/Label NotInfo"));
			var row = Commands.Find("UI_MonsterInfoCardListItem(Clone)");
			Assert.Equal("Fire", row.transform.Find("m_LabelType").GetComponent<UILabel>().text);
			Assert.Contains("Swordsman", row.GetComponentsInChildren<UILabel>().Select(l => l.text));
		}
	}

	/// <summary>Two clients: this test's and a second host process, each a new player.</summary>
	public class CoopRoomJoinTests : GameTest
	{
		public CoopRoomJoinTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>
		/// Reads the shown dialog's body. It is only valid while a dialog is open.
		/// </summary>
		static string ErrorShown()
		{
			return Find<UILabel>("UI_Dialog(Clone)/Anchor/Label Body").text;
		}

		[Fact]
		public void AnotherPlayersRoomIsJoinedByItsNumberFromTheAreaAndByTheSelectorsRandomMatchWhichFindsNoneBeforeItOpens()
		{
			// The local sign-in id is set before `Game.Start`, so this client becomes its own new
			// player. The second client gets another id.
			Environment.SetEnvironmentVariable("SIGNIN_LOCAL_ID", "join-a");
			Game.Start();
			Do(NewPlayerToArea("Wes"));
			// Random match is tried before any room exists, so it must report no lobby.
			Do(ClosePresent, "wait 30", "click Button (btn_bottom_portal)", "wait 60", "click Button Create", "wait 5", "click Button RandomMatch", "wait 30");
			Assert.Contains("ERR_COOP_SEARCH_NOT_FOUND_LOBBY", ErrorShown());
			// Leaves to the quest screen, so this client is in the area when it searches later.
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10", "click Button (btn_bottom_quest)", "wait 90");

			// The second client lives only inside the using block and is disposed when the test
			// ends.
			using (var second = new SecondClient("join-b"))
			{
				second.Do(NewPlayerToArea("Vic"));
				// The second player creates a room from a quest row.
				second.Do(ClosePresent, "wait 30", "click Button (btn_bottom_portal)", "wait 60", "click Button Create", "wait 5", "click UI_QuestListItem(Clone)/Button BG", "wait 30");
				// the number the room's owner tells
				PublicRoomListModel rooms = null;
				// This client requests the public room list itself. It runs up to 10 frames for
				// the callback to set `rooms`.
				Singleton<NetworkManager>.I.Request<PublicRoomListModel.SendData, PublicRoomListModel>(PublicRoomListModel.URL, new PublicRoomListModel.SendData(), r => rooms = r);
				for (int i = 0; i < 10 && rooms == null; i++) FrameLoop.Run(1);

				// `Single` requires exactly one open lobby. Its invite code is typed into the
				// area's co-op number search.
				Do("click Button AreaMenu", "wait 30", "click Button Coop", "wait 60", "type PlaceSearchNum/Root/Input " + rooms.result.lobbies.Single().inviteCode, "click BtnSearch", "wait 90");
				Assert.Equal(OutGameManager.Scene.Portal, Singleton<OutGameManager>.I.GetCurrentScene());
				// The room owner is in slot 0 and this client joins as slot 1.
				Assert.Equal("Vic", Find<UILabel>("Player0/Info/Name").text);
				Assert.Equal("Wes", Find<UILabel>("Player1/Info/Name").text);

				// After leaving, random match now finds the second player's room, again owned by
				// slot 0.
				Do("click Button Leave", "wait 30", "click Button Create", "wait 5", "click Button RandomMatch", "wait 60");
				Assert.True(Singleton<CoopManager>.I.IsInLobby());
				Assert.Equal("Vic", Find<UILabel>("Player0/Info/Name").text);
			}
		}
	}
}
