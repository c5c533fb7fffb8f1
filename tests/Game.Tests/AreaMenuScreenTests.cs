/*
 * Drives the area's menus through command lines and checks each screen as it opens and closes: the
 * bingo sheet, the share house, the hourly login bonus, the community and friend pages, and
 * screens opened from a page link. Every test signs in to the area first, then sends clicks, typed
 * text and waits through Do, reads labels with Text and looks objects up with Commands.Find. Where
 * a screen changes the player's data, the test also reads the server's stored state by name and
 * looks for the JSON text the change wrote. A closed screen is checked by finding that its object
 * is gone.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The area's and the menus' screens that a player reaches with the shipped seed, each opened and closed.</summary>
	public class AreaMenuScreenTests : MenuTest
	{
		public AreaMenuScreenTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheBingoCardsNextAndCompleteRewardsAndASquareOpenTheirMissionsAndClose()
		{
			SignInToArea();
			// Opens the mission screen, answers its OK dialog and presses CloseButton; NextButton
			// below is only clicked once these have gone.
			Do("click Button Mission", "wait 90", "click Button OK", "wait 40", "click CloseButton", "wait 30");

			// NEXT: the reward of the next line, over the list of every line's reward
			Do("click NextButton", "wait 5");
			Assert.Equal("Make 2 lines", Text("UI_TownMissionConfirm(Clone)/Label Name"));
			// Three confirm items: one reward row for each line of the sheet, shown under the next
			// line's title.
			Assert.Equal(3, Object.FindObjectsOfType<UI_EventBingoMissionConfirmItem>().Length);
			Do("click UI_TownMissionConfirm(Clone)/Button Close", "wait 2");
			Assert.Null(Commands.Find("UI_EventBingoMissionConfirm(Clone)"));

			Do("click CompleteButton", "wait 5");
			Assert.Equal("Complete the sheet", Text("UI_TownMissionConfirm(Clone)/Label Name"));
			Do("click UI_TownMissionConfirm(Clone)/Button Close", "wait 2");

			// the fourth square's mission, not yet cleared
			Do("click UI_BingoMissionSheetItem(Clone)#4", "wait 5");
			Assert.Equal("Use a skill 5 times", Text("UI_TownMissionConfirm(Clone)/Label Name"));
			Assert.NotNull(Commands.Find("UI_TownMissionConfirm(Clone)/NotAchieved"));
			Do("click UI_TownMissionConfirm(Clone)/Button Close", "wait 2");
			Assert.Null(Commands.Find("UI_TownMissionConfirm(Clone)"));
		}

		[Fact]
		public void TheShareHouseVisitSceneFacesItsCameraAndTheStatusPageShowsTheResidents()
		{
			SignInToArea();
			Do("click UI_ShareHouseBuildingBalloon(Clone)", "wait 10", "click Button Random", "click invite_random/Button OK", "wait 10");
			// The invite scene's background must face half round about y, 180 degrees, compared to
			// one decimal place.
			Assert.Equal(180f, Commands.Find("invite_3(Clone)/BG").transform.eulerAngles.y, 1);

			Do("wait 110", "click Button Visitor", "wait 10", "click Footer/Button Status", "wait 10");
			// Counts only items active in the hierarchy, so rows that exist but are hidden are
			// left out; the seed gives two.
			Assert.Equal(2, Object.FindObjectsOfType<UI_ShareHouseStatusItem>().Count(i => i.gameObject.activeInHierarchy));
			Do("click Item(Clone)#1", "wait 5");
			Assert.Equal("Mia", Text("Label CharaName"));
			Assert.Equal("19", Text("Params/Label1"));

			Do("click UI_ShareHouseStatus(Clone)/Button Close", "wait 10");
			// After the status page's close no UI_ShareHouseSns object is left either.
			Assert.Null(Commands.Find("UI_ShareHouseSns(Clone)"));
		}

		[Fact]
		public void TheAreaMenusLoginBonusTakesTheHoursSlotAndTheNextOpensAnHourLater()
		{
			SignInToArea();
			Do("click Button AreaMenu", "wait 30", "click Button LoginBonus", "wait 30", "click Button Slot1", "wait 60");
			Assert.Equal("500 Gold is in the present box.", Text("UI_Dialog(Clone)/Anchor/Label Body"));
			ConfirmDialog();

			Assert.NotNull(Commands.Find("Button Slot1/Stamp"));
			// Slot2's timer shows less than an hour left, 0:59 and some seconds, since the next
			// slot opens an hour after this one was taken.
			Assert.StartsWith("0:59:", Text("Button Slot2/Label Timer"));
			// The check matches exact JSON text in the presents state, so a change in key order or
			// spacing fails it.
			Assert.Contains("\"name\":\"500 Gold\",\"num\":500,\"message\":\"Login slot\"", m_Server.State("presents"));
			Do("click UI_LoginStamp(Clone)/Button Close", "wait 2");
			Assert.Null(Commands.Find("UI_LoginHourly(Clone)"));
		}

		[Fact]
		public void TheAreaMenusCommunitySearchesTheMessageListSaysWhenNoneIsFoundAndCloses()
		{
			SignInToArea();
			Do("click Button AreaMenu", "wait 30", "click Button Community", "wait 30");
			AgreeToMessages();
			Assert.Equal("Bob", Text("UI_FriendListItem0/Label Name"));

			// Typing "bo" matches Bob by part of his name; "zz" below matches no one and shows the
			// not-found label instead of rows.
			Do("type UI_CommunityInput(Clone)/Input bo", "click Button (btn_search_mutual_friend)", "wait 30");
			Assert.Equal("Bob", Text("CommunitySearchFriendResult/Items/UI_FriendListItem0/Label Name"));
			Do("click Message/Button (btn_back)", "wait 5");
			Assert.Null(Commands.Find("CommunitySearchFriendResult"));

			Do("type UI_CommunityInput(Clone)/Input zz", "click Button (btn_search_mutual_friend)", "wait 30");
			Assert.Equal("No player found.", Text("CommunitySearchFriendResult/Label NotFound"));
			Do("click Message/Button (btn_back)", "wait 5");

			Do("click CommunityCloseButton", "wait 5");
			Assert.Null(Commands.Find("UI_Friend(Clone)"));
		}

		[Fact]
		public void AFollowersDetailFollowsBackAndTheMessagePageOffersItsSort()
		{
			SignInToArea();
			OpenMenu("Button (Friend) CommonMenu");
			Do("wait 50", "click Top/Button Follower", "wait 30", "click UI_FriendListItem0/BG", "wait 10");
			Assert.Equal("Bob", Text("UI_FriendDetail(Clone)/Label Name"));
			Do("click UI_FriendDetail(Clone)/Button Follow", "wait 10");
			Assert.NotNull(Commands.Find("UI_FriendDetail(Clone)/Button UnFollow"));
			// Following Bob writes his id 1003 into the server's follows list, and the detail page
			// swaps Follow for UnFollow.
			Assert.Contains("\"follows\":[1003]", m_Server.State("friends"));
			Do("click UI_FriendDetail(Clone)/Button Close", "wait 5");
			Assert.Null(Commands.Find("UI_FriendDetail(Clone)"));

			Do("click Follower/Button Back", "click Top/Button Message", "wait 10");
			AgreeToMessages();
			Assert.NotNull(Commands.Find("Message/Button Sort"));
		}

		/// <summary>The first message page asks for the birthday and the privacy agreement.</summary>
		void AgreeToMessages()
		{
			// The dialogs come one after another and are answered in this order: birthday OK, Yes,
			// the default confirm, then Yes again.
			Do("click UI_InputBirthday(Clone)/Sprite BG/Button OK", "wait 5");
			ConfirmDialog("Button Yes");
			ConfirmDialog();
			ConfirmDialog("Button Yes");
		}

		[Fact]
		public void TheMutualFollowButtonWaitsForAFriendLinkAndAPagesLinkOpensTheScreen()
		{
			SignInToArea();
			OpenMenu("Button (News) CommonMenu");
			// The common menu has no MutualFollow button, so the screen is reached only through
			// the page link below, where it shows NotFound.
			Assert.Null(Commands.Find("Button (MutualFollow) CommonMenu"));

			Do("page goto:mutual_follow", "wait 10");
			Assert.NotNull(Commands.Find("UI_MutualFollow(Clone)/Label NotFound"));
			Do("click UI_MutualFollow(Clone)/Button Close", "wait 5");
			Assert.Null(Commands.Find("UI_MutualFollow(Clone)"));
		}

		[Fact]
		public void APagesOpinionBoxLinkOpensTheBoxWhichSendsTheOpinion()
		{
			SignInToArea();
			Assert.Null(Commands.Find("m_OpinionInput"));
			OpenMenu("Button (News) CommonMenu");
			// openOpinionBox: opens the input from a page; sending closes it, and the server's
			// opinions state keeps the typed text.
			Do("page openOpinionBox:", "wait 10", "type m_OpinionInput/Input More quests please", "click m_OpinionInput/Button Send", "wait 10");
			Assert.Null(Commands.Find("m_OpinionInput"));
			Assert.Contains("More quests please", m_Server.State("opinions"));
		}
	}
}
