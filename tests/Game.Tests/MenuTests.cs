using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The menus, each job from the host's start; each class has a server of its own.</summary>
	public abstract class MenuTest : GameTest
	{
		protected readonly ServerProcess m_Server;

		protected MenuTest(ServerFixture fixture) : base(fixture) { m_Server = fixture.Server; }

		protected void OpenMenu(string button)
		{
			Do("click Button Menu", "click " + button, "wait 10");
		}

		protected static string Text(string name)
		{
			return Find<UILabel>(name).text;
		}

		protected void ConfirmDialog(string button = "Button OK")
		{
			Do("click UI_Dialog(Clone)/Anchor/" + button, "wait 30");
		}

	}

	public class PresentTests : MenuTest
	{
		public PresentTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void PresentsAreReceivedOneAndAllSortedFilteredAndPaged()
		{
			SignInToArea();
			var player = Player;
			int money = player.status.money;
			OpenMenu("Button (Present) CommonMenu");
			Assert.Equal("13", Text("Label Count"));
			Assert.Equal("2", Text("Label PageTotal"));

			// the filter hides the three gold presents, then shows them again
			Do("click Button Filter", "click FilterButtons/Button Gold", "click UI_PresentFilter/Button OK", "wait 5");
			Assert.Equal("10", Text("Label Count"));
			Do("click Button Filter", "click FilterButtons/Button Gold", "click UI_PresentFilter/Button OK", "wait 5");
			Assert.Equal("13", Text("Label Count"));

			// the last one of the first page, oldest first: 2000 gold
			Do("click UI_PresentListItem(Clone)/Button Receive", "wait 5");
			ConfirmDialog();
			Assert.Equal(money + 2000, player.status.money);
			Assert.Equal("12", Text("Label Count"));

			// newest first: the stamp the area gave on the day's first visit
			Do("click Button Filter", "click DescButton/Button", "click UI_PresentFilter/Button OK", "wait 5");
			Assert.Equal("Login stamp", FirstPresent().message);
			Do("click Button PagePlus", "wait 5");
			Assert.Equal("2", Text("Label Page"));
			Assert.Equal("Login bonus", FirstPresent().message);
			Do("click Button PageJump", "click DrumRoll(Clone)/Button Up", "click UI_PresentPageJump/Button OK", "wait 5");
			Assert.Equal("1", Text("Label Page"));

			int potions = player.stockItems.Find(i => i.iId == 1).num;
			Do("click Button ReceiveAll", "wait 5");
			ConfirmDialog("Button Yes");
			ConfirmDialog();
			Do("click Button ReceiveAll", "wait 5");
			ConfirmDialog("Button Yes");
			ConfirmDialog();
			Assert.Equal("0", Text("Label Count"));
			Assert.NotNull(Commands.Find("Label NotFound"));
			Assert.Equal(potions + 3 + 1 + 5, player.stockItems.Find(i => i.iId == 1).num);

			Do("click Button Warning", "wait 10");
			Assert.StartsWith(GlobalDataManager.NotificationUrl_Agreement_Present, Find<WebViewObject>("UI_Notification(Clone)").LoadedUrls[0]);
		}

		/// <summary>The present in the top row.</summary>
		static PresentModel.Param FirstPresent()
		{
			return Object.FindObjectsOfType<UI_PresentListItem>().OrderBy(i => i.GetInstanceID()).First().m_PresentData;
		}

	}

	public class CommonMenuTests : MenuTest
	{
		public CommonMenuTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ThePouchListsTheItemsTheStatusOpensTheProfileAndAchievementsAskToSignIn()
		{
			SignInToArea();
			var player = Player;
			Do("click Button Pouch", "wait 10");
			Assert.Equal(player.stockItems.Count(i => i.num > 0), Commands.Find("UI_ItemList_v2(Clone)/List").transform.childCount);
			Do("click UI_ItemList_v2(Clone)/Button Close", "wait 5");
			Assert.Null(Commands.Find("UI_ItemList_v2(Clone)"));

			// the top menu's status button opens the profile too
			Do("click m_TopMenu/Button Status", "wait 5");
			Assert.NotNull(Commands.Find("UI_UserStatus(Clone)/Button Comment"));
			Do("click UI_UserStatus(Clone)/Button Close", "wait 5");
			Assert.Null(Commands.Find("UI_UserStatus(Clone)"));

			// the game services' sign-in is refused: the dialog closes and no list shows
			OpenMenu("Button (Achievement) CommonMenu");
			Assert.NotNull(Commands.Find("UI_GoogleAchievementDialog(Clone)"));
			Do("click UI_GoogleAchievementDialog(Clone)/Button OK", "wait 5");
			Assert.Null(Commands.Find("UI_GoogleAchievementDialog(Clone)"));
		}
	}

	public class OptionTests : MenuTest
	{
		public OptionTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void OptionsKeepTheVolumeHandednessAndGraphicsAndReportTheGraphicsToTheServer()
		{
			SignInToArea();
			OpenMenu("Button (Option) CommonMenu");
			Do("click Button Sound");
			Find<UISlider>("BGM/Slider").value = 0.25f;
			// letting go of the voice slider plays the check voices in turn
			Do("click Slider Voice Thumb");
			Assert.Equal("vo_1_Appear", Find<AudioSource>("SoundManager/Voice").clip.name);
			Do("click Slider Voice Thumb");
			Assert.Equal("vo_1_Return", Find<AudioSource>("SoundManager/Voice").clip.name);
			Do("click Button Back Sound", "click Button Screen", "click Button Handedness L", "click Toggle Screen Skill Button", "click Button Back Screen", "click Button Quality", "click Button Graphics Mode Performance", "click Button Back Quality", "wait 10", "click Button Back", "wait 2");

			Assert.Contains("\"simple\":1", m_Server.State("graphicOptionLog"));
			Assert.Null(Commands.Find("UI_Option(Clone)"));

			FrameLoop.Reset();
			SignInToArea();
			OpenMenu("Button (Option) CommonMenu");
			Do("click Button Sound");
			Assert.Equal(0.25f, Find<UISlider>("BGM/Slider").value);
			Assert.Equal(ConfigModel.Param.GraphicsModeType.Performance, Singleton<GlobalDataManager>.I.m_Config.graphicsMode);
			// the left hand puts the mini map and friend icons left, the skill buttons right
			Assert.Equal(ConfigModel.Param.MiniMapPos.L, Singleton<GlobalDataManager>.I.m_Config.miniMap);
			Assert.Equal(ConfigModel.Param.SkillButtonPos.R, Singleton<GlobalDataManager>.I.m_Config.skillButtonPos);
			// the skill button toggle turned the skill buttons off
			Assert.False(Singleton<GlobalDataManager>.I.m_Config.IsValidSkillButton);
		}

		[Fact]
		public void TheTownOptionTellsTheServerWhetherKeptBuildingsAddStatusAndKeepsThePlayersStatus()
		{
			SignInToArea();
			var player = Player;
			int crystal = player.status.crystal;
			OpenMenu("Button (Option) CommonMenu");

			Do("click Button Town", "click Button ValidStoredBuilding ON", "wait 20");

			Assert.Contains("\"isAddStatusKeepBuilding\":1", m_Server.State("user"));
			Assert.True(player.info.IsAddStatusKeepBuilding);
			Assert.Equal(crystal, player.status.crystal);
		}
	}
	public class ProfileTests : MenuTest
	{
		public ProfileTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheProfileCommentIsKeptAndShownAtTheNextSignIn()
		{
			SignInToArea();
			OpenMenu("Button (Profile) CommonMenu");
			Do("type Input Comment Looking for a party", "click Button Comment", "wait 20");
			Assert.Equal("Looking for a party", Text("UI_UserStatus(Clone)/Label Comment"));

			FrameLoop.Reset();
			SignInToArea();
			OpenMenu("Button (Profile) CommonMenu");
			Assert.Equal("Looking for a party", Text("UI_UserStatus(Clone)/Label Comment"));
		}
	}

	public class LoginStampTests : MenuTest
	{
		public LoginStampTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TodaysStampIsGivenAndItsRewardWaitsInThePresentBox()
		{
			SignInToArea();
			OpenMenu("Button (Stamp) CommonMenu");

			var stamped = Object.FindObjectsOfType<UI_LoginStampItem>().Where(i => i.transform.Find("Stamp").gameObject.activeSelf).ToList();
			Assert.Equal(3, stamped.Count);
			Assert.Contains("\"name\":\"50 Crystals\",\"num\":50,\"message\":\"Login stamp\"", m_Server.State("presents"));

			Do("click UI_LoginStamp(Clone)/Button Close", "wait 2");
			Assert.Null(Commands.Find("UI_LoginStampItem(Clone)"));
		}

		[Fact]
		public void TheDaysBonusIsShownWhenItsRequestIsRetriedAfterAConnectionError()
		{
			// the server goes out of reach once the area's own request is sent, before the day's bonus is asked for
			Game.Start();
			Do(Title, "wait 60");
			Do(Naming("Hero"));
			for (int i = 0; i < 600 && Object.FindObjectOfType<UI_Area>() == null; i++) FrameLoop.Run(1);
			string server = NetworkManager.APP_HOST;
			NetworkManager.APP_HOST = "http://127.0.0.1:9/";
			Do("wait 30");
			NetworkManager.APP_HOST = server;
			ConfirmDialog("Button Yes");
			Assert.NotNull(Commands.Find("UI_LoginStamp(Clone)"));
		}
	}

	public class FriendTests : MenuTest
	{
		public FriendTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void AFriendIsFoundFollowedUnfollowedAndSentAMessage()
		{
			SignInToArea();
			OpenMenu("Button (Friend) CommonMenu");
			Do("wait 50", "click Top/Button Search", "click Button Search Name", "wait 20", "type SearchPanel/Dialog/Input ali", "click SearchPanel/Dialog/Button Search", "wait 30");
			Assert.Equal("Alice", Text("UI_FriendListItem0/Label Name"));

			Do("click UI_FriendListItem0/Button Follow", "wait 5", "click Search/Button Back", "wait 5");
			Assert.Equal("1", Text("Label FollowNum"));
			Do("click Top/Button Follow", "wait 30", "click UI_FriendListItem0/Button Unfollow", "wait 5", "click Follow/Button Back");
			Assert.Equal("0", Text("Label FollowNum"));

			// the first message asks for the birthday and the privacy agreement
			Do("click Top/Button Message", "wait 10", "click UI_InputBirthday(Clone)/Sprite BG/Button OK", "wait 5");
			ConfirmDialog("Button Yes");
			ConfirmDialog();
			ConfirmDialog("Button Yes");
			Do("wait 30", "click UI_FriendListItem0/Button Message", "wait 60", "type MessageDetail/Input Hello Bob", "click MessageDetail/Button Send", "wait 30");
			Assert.EndsWith("\nHello Bob", Text("MessageItem0/Label"));
			Assert.Contains("\"to\":1003,\"message\":\"Hello Bob\"", m_Server.State("friends"));
		}
	}

	public class MonsterBookTests : MenuTest
	{
		public MonsterBookTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheBookListsTheMetMonstersAndShowsOnesDetailViewAndSavesAPhoto()
		{
			SignInToArea();
			Do("click Button AreaMenu", "wait 30", "click Button MonsterBook", "wait 60");
			Assert.Equal("2/3", Text("List/Label Collection"));
			Assert.Equal("Wolf", Text("Monster0/Label Name"));
			Assert.Equal("?", Text("Monster2/Label Name"));

			Do("click Monster0", "wait 5");
			var book = Object.FindObjectOfType<UI_MonsterBook>();
			Assert.Equal("Wolf", book.Selected.name);
			Assert.Equal("Beast", Text("Detail/Label Race"));
			Assert.False(book.Selected.IsNew());

			Do("click Button View", "wait 40");
			Assert.Equal(1000f, Commands.Find("UI_MonsterBook(Clone)/List").transform.localPosition.x);
			Do("click Button View Return", "wait 40");
			Assert.Equal(0f, Commands.Find("UI_MonsterBook(Clone)/List").transform.localPosition.x);

			Do("click Button Photo", "wait 60");
			Assert.NotNull(Commands.Find("Photo/Camera Texture"));

			// the picture is saved in the device's storage folder, beside the prefs file
			string folder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.FilePath)), "storage", "jp.co.cname.app");
			int saved = Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0;
			Do("click Button Shutter", "wait 30", "click Confirm/Button OK", "wait 30");
			Assert.Equal(saved + 1, Directory.GetFiles(folder, "*.png").Length);
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 5");
			Assert.NotNull(Commands.Find("Bottom/Button Shutter"));
			Do("click Photo/Button Return", "wait 60");
			Assert.Null(Commands.Find("Photo/Camera Texture"));
		}
	}

	public class GalleryTests : MenuTest
	{
		public GalleryTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheGalleryOpensAnIllustration()
		{
			SignInToArea();
			Do("click Button (btn_bottom_simcity)", "wait 120", "click Building4", "wait 30", "click 16.GalleryButton", "wait 150");
			Assert.Equal("Morning\nSong".Replace("\n", System.Environment.NewLine), Text("Description/Label Title"));

			Do("click Illust1", "wait 2");
			Assert.Equal("Evening Stage", Text("Description/Label Title"));
			Do("click Illust1", "wait 2");
			var viewer = Object.FindObjectOfType<IllustrationGallery.UI_IllustViewer>();
			Assert.True(viewer.gameObject.activeInHierarchy);
			Assert.NotNull(viewer.CurrentTexture);
			Assert.Null(Commands.Find("UIRoot/Header"));

			Do("click Viewer", "click Header/Button Back", "wait 2");
			Assert.Null(Commands.Find("UI_DivaGallery(Clone)"));
		}
	}

	public class BingoTests : MenuTest
	{
		public BingoTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ALineOfClearedSquaresGivesItsReward()
		{
			SignInToArea();
			// the area's mission button: the square cleared since the last look is stamped and makes a line
			Do("click Button Mission", "wait 90");
			Assert.Equal("1", Text("Label Line"));
			Assert.NotNull(Commands.Find("UI_ResultAreaScoreAchieveRewardListItem(Clone)"));
			Do("click Button OK", "wait 40", "click CloseButton", "wait 30");

			// then the event's card
			var squares = Object.FindObjectsOfType<UI_BingoMissionSheetItem>().OrderBy(i => i.Square.position).ToList();
			Assert.True(squares[2].Square.mission.IsAchieved);
			Do("click UI_EventBingoMission(Clone)/CloseButton", "wait 2");
			Assert.Null(Commands.Find("UI_EventBingoMission(Clone)"));
			Assert.Contains("\"lineCurrentNum\":1", m_Server.State("bingo"));
			Assert.Contains("\"num\":1000,\"message\":\"Bingo line 1\"", m_Server.State("presents"));
		}
	}

	public class ShareHouseTests : MenuTest
	{
		public ShareHouseTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void AVisitorIsInvitedTheVisitorListInvitesAgainAndTheRoomIsRenovated()
		{
			SignInToArea();
			Do("click UI_ShareHouseBuildingBalloon(Clone)", "wait 10");
			Assert.Equal("3,000", Text("root/Label EventMoney"));
			Do("click Button Random", "click invite_random/Button OK", "wait 120");
			Assert.Equal("2,900", Text("root/Label EventMoney"));
			Assert.NotNull(Commands.Find("root/Label RandomRemain"));

			// a visitor who came before is called again for free
			Do("click Button Visitor", "wait 10");
			var visitors = Object.FindObjectsOfType<UI_ShareHouseVisitorItem>().Where(i => i.gameObject.activeInHierarchy).ToList();
			Assert.Equal(4, visitors.Count);
			Do("click Item(Clone)/unlocked/Button Invite", "click invite_free/Button OK", "wait 120");
			Assert.NotNull(Commands.Find("UI_ShareHouseSns(Clone)/UIRoot/UI_ShareHouseVisitorList(Clone)"));

			// back on the map the balloon opens the invite again; a wall is bought, then the room is set with it
			Do("click UI_ShareHouseSns(Clone)/Button Close", "wait 30", "click UI_ShareHouseBuildingBalloon(Clone)", "wait 10", "click Button Renovation", "wait 10");
			Tap(RenovationItem("Wall 3"));
			Do("click renovation_buy/Button OK", "wait 5", "click message/Button OK", "wait 5");
			Assert.Equal(2300, Singleton<GlobalDataManager>.I.ShareHouseStatus.eventMoney);
			Tap(RenovationItem("Wall 3"));
			Do("click Button Set", "wait 5");
			Assert.Contains("\"name\":\"Wall 3\",\"icon\":\"TexturesDL/ShareHouse/Renovation/wall_3.png\",\"model\":\"\",\"modelId\":903,\"money\":600,\"have\":true,\"show\":true", m_Server.State("shareHouse"));
		}

		[Fact]
		public void TheRenovationsVisitorButtonOpensTheVisitorListWhoseSortPanelSortsAndFilters()
		{
			SignInToArea();
			Do("click UI_ShareHouseBuildingBalloon(Clone)", "wait 10", "click Button Renovation", "wait 10", "click Button Visitor", "wait 10");
			// the list starts sorted by favourite wall
			Assert.Equal(new[] { "Leo", "Mia", "Kai", "Nana" }, VisitorNames());

			// the rarest first, the rarity 1 visitors hidden
			Do("click Button Sort", "click Button (sort_rarity)", "click Button (order_desc)", "click Filter Rarity1/Off", "click Sort/Button OK", "wait 5");
			Assert.Equal(new[] { "Kai", "Leo" }, VisitorNames());

			// the sort is kept for the session: back as it was
			Do("click Button Sort", "click Filter Rarity1/On", "click Button (sort_wall)", "click Button (order_asc)", "click Sort/Button OK", "wait 5");
			Assert.Equal(new[] { "Leo", "Mia", "Kai", "Nana" }, VisitorNames());

			// by favourite floor, the third favourite
			Do("click Button Sort", "click Button (sort_floor)", "click Sort/Button OK", "wait 5");
			Assert.Equal(new[] { "Kai", "Leo", "Nana", "Mia" }, VisitorNames());
		}

		static string[] VisitorNames()
		{
			return Object.FindObjectsOfType<UI_ShareHouseVisitorItem>().Where(i => i.gameObject.activeInHierarchy).OrderByDescending(i => i.transform.localPosition.y)
				.Select(i => i.GetComponentsInChildren<UILabel>().First(l => l.name == "Label Name").text).ToArray();
		}

		static GameObject RenovationItem(string name)
		{
			return Object.FindObjectsOfType<UI_ShareHouse2RenovationItem>().First(i => i.gameObject.activeInHierarchy && i.Model.name == name).gameObject;
		}

		void Tap(GameObject go)
		{
			UICamera.Click(go);
			Do("wait 1");
		}
	}

	public class ShareHouseLocationTests : MenuTest
	{
		public ShareHouseLocationTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheSelectorOfALocationGroupGoesToTheNextLocation()
		{
			SignInToArea();
			Do("click UI_AreaLocation(Clone)0", "wait 90");
			// the other location of the group beside it (of two, the left side takes it)
			Assert.NotNull(Commands.Find("UI_ShareHouseLocationSelector(Clone)/BtnLeft/Icon/icn_hollow(Clone)"));

			Do("click BtnRight", "wait 90");
			Assert.Equal(12, Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId);
			Assert.Equal("Ogre Den", Text("UI_QuestListItem0/PageName/Label Name"));
		}

		[Fact]
		public void ALocationShowsTheWeatherOfItsSituation()
		{
			SignInToArea();
			Do("click UI_AreaLocation(Clone)1", "wait 90");
			Assert.Equal("Rain: fire attacks are weak", Text("UI_ShareHouseLocationWeather(Clone)/m_description"));
			Assert.Equal("rain_icon", Find<UISprite>("UI_ShareHouseLocationWeather(Clone)/m_weatherIcon").spriteName);
			Assert.Equal("att_03", Find<UISprite>("UI_ShareHouseLocationWeather(Clone)/m_weakpointIcon").spriteName);
			Assert.Equal("My umbrella is gone again!", Text("UI_ShareHouseLocationWeather(Clone)/m_charaComment"));
		}
	}
}
