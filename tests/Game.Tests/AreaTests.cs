/*
 * Plays the area map, the go-next flow after a battle, the town's buildings, a trade post and the
 * inn as a signed-in player, checking both screen objects and game state. Each class takes the
 * shared server fixture; the town and trade tests keep its server to read the state it stored.
 * Tests drive the game with command lines through Do, touch lines built by Touch and FrameLoop.Run
 * for plain frames, then read singletons such as GlobalDataManager, OutGameManager and
 * TownManager. Money and crystal checks compare against values read before the steps, so they hold
 * for any starting amounts.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AreaTests : GameTest
	{
		public AreaTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>The first run from the title to the area map.</summary>
		void OpenArea()
		{
			SignInToArea();
		}

		/// <summary>
		/// Returns null when no UILabel matches the path, so a missing label fails the equality
		/// check instead of throwing here.
		/// </summary>
		static string Label(string name)
		{
			var label = Find<UILabel>(name);
			return label == null ? null : label.text;
		}

		/// <summary>Fingers on the screen for one frame, through the host's touch line (none: lifted).</summary>
		void Touch(params Vector2[] fingers)
		{
			// Builds one line per frame, e.g. fingers (400,300) and (700,300) give "touch 400 300
			// 700 300"; with no fingers the line is just "touch". Invariant formatting keeps a dot
			// as the decimal sign whatever the machine's culture.
			Do("touch" + string.Concat(fingers.Select(f => System.FormattableString.Invariant($" {f.x} {f.y}"))));
		}

		[Fact]
		public void TheAreaMapOpensAfterTheTitle()
		{
			OpenArea();

			Assert.Empty(FrameLoop.Exceptions);
			Assert.Equal(OutGameManager.Scene.Area, Singleton<OutGameManager>.I.GetCurrentScene());
			Assert.Equal(1, Singleton<GlobalDataManager>.I.m_CurrentArea.areaId);
			Assert.Equal("Forest Edge", Label("UI_AreaLocation(Clone)0/m_NameLabel"));
			Assert.Equal("Ogre Hollow", Label("UI_AreaLocation(Clone)1/m_NameLabel"));
			Assert.NotNull(Commands.Find("UI_AreaMenuKr(Clone)/Row/Button Offer"));
		}

		[Fact]
		public void TheAreaMenuButtonOpensAndClosesTheMenu()
		{
			OpenArea();
			var row = Find<UI_AreaMenuRow>("UI_AreaMenuKr(Clone)/Row");

			Do("click Button AreaMenu", "wait 30");
			Assert.Equal(UI_AreaMenuRow.ViewState.Open, row.CurrentViewState);
			// Open puts the menu row at x 0; closed, it sits to the right at a positive x.
			Assert.Equal(0f, row.transform.localPosition.x);

			Do("click Button AreaMenu", "wait 30");
			Assert.Equal(UI_AreaMenuRow.ViewState.Close, row.CurrentViewState);
			Assert.True(row.transform.localPosition.x > 0f);
		}

		[Fact]
		public void TheCameraFollowsTouchDragAndRotate()
		{
			OpenArea();
			var camera = Find<UI_AreaCamera>("PlaceMap/3DCamera");
			UICamera.lastHit = new RaycastHit();
			Vector3 start = camera.transform.position;

			// one finger drags to the right: the map follows it, so the camera goes left
			for (int x = 400; x <= 700; x += 20) Touch(new Vector2(x, 300));
			Touch();
			Assert.True(camera.transform.position.x < start.x - 1f);
			Assert.Equal(start.z, camera.transform.position.z, 3);

			// two fingers twist a quarter turn: the camera turns about the ground point it looks at
			float yaw = camera.transform.eulerAngles.y;
			Vector3 look = camera.GetLookGround(camera.transform);
			var centre = new Vector2(568, 320);
			for (int a = 0; a <= 90; a += 10)
			{
				// Each frame sets the two fingers 300 apart on a line through the centre at angle
				// a; a runs 0 to 90 in tens, ten frames in all.
				var arm = new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)) * 150f;
				Touch(centre - arm, centre + arm);
			}
			Touch();
			Assert.NotEqual(yaw, camera.transform.eulerAngles.y, 1);
			// The yaw must change while the looked-at ground point moves less than one unit, so
			// the turn is about that point.
			Assert.True(Vector3.Distance(look, camera.GetLookGround(camera.transform)) < 1f);
		}

		[Fact]
		public void ADraggedMapGlidesOnAfterTheFingerLifts()
		{
			OpenArea();
			var camera = Find<UI_AreaCamera>("PlaceMap/3DCamera");
			UICamera.lastHit = new RaycastHit();

			// the drag state follows the finger and hands its last move to the idle state on release
			for (int x = 400; x <= 700; x += 20) Touch(new Vector2(x, 300));
			// Still touching, the state is the touch-move state; the glide is measured only from
			// the lift.
			Assert.IsType<AreaCameraTouchMoveState>(camera.StateContext.CurrentState);
			Touch();
			float released = camera.transform.position.x;
			// Ten frames with no fingers: the camera must go on left more than one unit past where
			// it was released.
			FrameLoop.Run(10);
			Assert.True(camera.transform.position.x < released - 1f);
		}

		[Fact]
		public void TheCameraGoesToTheLocationsCharacterAndBackToTheMap()
		{
			OpenArea();
			var camera = Find<UI_AreaCamera>("PlaceMap/3DCamera");
			Vector3 start = camera.transform.position;
			UI_AreaObject ogre = camera.Area.LocationNpcs[12];

			// Ogre Hollow's character: the camera glides to its camera point and stays there, the character selected
			Do("click UI_AreaLocation(Clone)1", "wait 120");
			Assert.IsType<AreaCameraTargetState>(camera.StateContext.CurrentState);
			Assert.True(ogre.IsSelected);
			// Within 0.01 units of the character's camera point, with the field of view narrowed
			// to 30.
			Assert.True(Vector3.Distance(ogre.GetCameraTransform().position, camera.transform.position) < 0.01f);
			Assert.Equal(30f, camera.camera.fieldOfView);

			// back on the map the camera glides back to where it was
			Do("click PlaceLocation/BtnBack", "wait 120");
			Assert.IsType<AreaCameraTouchIdolState>(camera.StateContext.CurrentState);
			Assert.False(ogre.IsSelected);
			// On return the state is the idle touch state and the camera is within one unit of
			// where it started.
			Assert.True(Vector3.Distance(start, camera.transform.position) < 1f);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AWallLocationShowsItsWallAndCannons()
		{
			OpenArea();
			var wall = Find<UI_AreaLocationShingeki>("UI_AreaLocationShingeki(Clone)2");

			// the location's dialog data names the marker and gives its wall (2) and cannons (3 of 5)
			Assert.Equal("wall2", Find<UISprite>("UI_AreaLocationShingeki(Clone)2/Wall").spriteName);
			// Cast<Transform> walks only direct children, so cannons count only when they sit
			// right under the marker.
			Assert.Equal(3, wall.transform.Cast<Transform>().Count(c => c.name.StartsWith("Cannon") && c.gameObject.activeSelf));
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void ChoosingALocationListsItsQuestsAndPickingOneStartsTheBattle()
		{
			OpenArea();
			Do("click UI_AreaLocation(Clone)1", "wait 90");
			Assert.Equal("Ogre Den", Label("UI_QuestListItem0/PageName/Label Name"));
			// No second row: Ogre Hollow lists only the one quest.
			Assert.Null(Commands.Find("UI_QuestListItem1"));

			Do("click UI_QuestListItem0/Button BG", "wait 60");
			Assert.Equal("Aria", Label("UI_FriendListItem0/m_LabelName"));
			Do("click UI_FriendListItem0", "wait 60", "click PlaceDeck/BtnStart", "wait 120");

			Assert.True(Singleton<InGameManager>.IsValid());
			Assert.False(Singleton<OutGameManager>.IsValid());
			Assert.Equal(102, Singleton<GlobalDataManager>.I.m_CurrentQuest.questId);
			// Quest 102 is Ogre Den and 2001 is Aria's user id; a non-empty qt shows the server
			// generated the battle.
			Assert.Equal(2001, Singleton<GlobalDataManager>.I.m_HelperInfo.userInfo.id);
			Assert.False(string.IsNullOrEmpty(Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.qt));
		}
	}

	public class GoNextTests : GameTest
	{
		public GoNextTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void GoNextBlockAdvancesToTheNextLocationOfTheArea()
		{
			SignInToArea();
			// StartFromArea(0) starts the first location's quest, 101.
			Do(StartFromArea(0));
			Assert.Equal(101, Singleton<GlobalDataManager>.I.m_CurrentQuest.questId);
			// Kept so the check after the challenge can show a new battle was generated.
			string token = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.qt;

			// the server's setting has the player go on through the field on a clear: the closed result goes on to the next item
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10", "click UI_AutoPlayButton(Clone)", "wait 300", "click UI_ResultGameTypeBase(Clone)/Button OK", "wait 90");
			// After the result's OK the stage manager is in its go-next state rather than back on
			// the area.
			Assert.IsType<StageManagerStateStageGoNext>(Singleton<StageManager>.I.StateContext.CurrentState);

			Assert.Equal(102, Singleton<InGameManager>.I.NextItem.questId);
			Assert.Equal(12, Singleton<GlobalDataManager>.I.m_CurrentLocation.locationId);
			Assert.Equal("Ogre Den", Find<UILabel>("UI_AreaGoNext/Deck/Label Quest").text);

			// Quest 102 is already current before the challenge, so the deck screen shows it.
			Assert.Equal(102, Singleton<GlobalDataManager>.I.m_CurrentQuest.questId);

			// the quest's info turns to its detail and back; the helper list opens, turns its rows' pages, closes, and a helper is chosen from it
			Do("click DeckSelect QuestInfo", "wait 2");
			Assert.NotNull(Commands.Find("DeckSelect QuestInfo Detail"));
			Do("click DeckSelect QuestInfo Detail", "click Button (btn_friend) Deck", "wait 30", "click Button Change Friend Info", "wait 2");
			Assert.NotNull(Commands.Find("UI_FriendListItemQuest(Clone)/m_PageUnit"));
			Do("click Button (btn_back) Friend", "wait 2");
			Assert.NotNull(Commands.Find("DeckSelect QuestInfo"));
			Do("click Button (btn_friend) Deck", "wait 30", "click UI_FriendListItemQuest(Clone)", "wait 10");
			// Choosing a helper from the list closes the Friend panel.
			Assert.Null(Commands.Find("UI_AreaGoNext/Friend"));

			// the challenge generates the next quest's battle and goes in again
			Do("click Button (btn_challenge) Deck", "wait 120");
			Assert.NotEqual(token, Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.qt);
			Assert.True(Singleton<InGameManager>.IsValid());
		}
	}

	public class TownTests : GameTest
	{
		readonly ServerProcess m_Server;

		public TownTests(ServerFixture fixture) : base(fixture) { m_Server = fixture.Server; }

		void OpenTown()
		{
			SignInToArea();
			Do(				"click Button (btn_bottom_simcity)", "wait 120");
		}

		/// <summary>
		/// Read anew from Player on each use, so a value taken before a step can be compared with
		/// one after it.
		/// </summary>
		static UserStatusModel.Param Status { get { return Player.status; } }

		/// <summary>Finishes the selected building's work at once, paying its crystals.</summary>
		void CompleteNow(string building)
		{
			Do("click " + building, "wait 30", "click 07.CompleteButton", "wait 5", "click BuildingSkipMenu/Button Action", "wait 60");
		}

		[Fact]
		public void ABuildingIsBuiltLevelledUpAndCompleted()
		{
			OpenTown();
			// The house costs 500 gold, its first completion 10 crystals, the level-up 1000 gold
			// (1500 in all) and the second completion 20 crystals (30 in all).
			int money = Status.money, crystal = Status.crystal;

			// the town shop sells a house, which goes up on a free place
			Do("click Button Shop", "wait 5", "click ShopBuilding0", "wait 5", "click BtnYes", "wait 30");
			var house = Find<Building>("Building5");
			// isStartup is true from the purchase until CompleteNow finishes the work, and again
			// after the level-up.
			Assert.True(house.isStartup);
			Assert.Equal(money - 500, Status.money);

			CompleteNow("Building5");
			Assert.False(house.isStartup);
			Assert.Equal(1, house.Level);
			// The top menu shows counts with group separators, so the expected text uses the "#,0"
			// format, e.g. 1234 becomes "1,234" in an English culture.
			Assert.Equal((crystal - 10).ToString("#,0"), Find<UILabel>("m_TopMenu/m_LabelCrystal").text);

			Do("click Building5", "wait 30", "click 08.LevelUpButton", "wait 5", "click BtnYes", "wait 30");
			Assert.True(house.isStartup);
			Assert.Equal(2, house.Level);
			Assert.Equal((money - 1500).ToString("#,0"), Find<UILabel>("m_TopMenu/m_LabelGold").text);

			CompleteNow("Building5");
			Assert.False(house.isStartup);
			Assert.Equal("House Lv.2", house.GetLevelLabelName());
			Assert.Equal(crystal - 30, Status.crystal);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AHouseTakesItsOtherLookWhichStaysWhenTheTownOpensAgain()
		{
			OpenTown();
			Do("click Building3", "wait 30", "click 15.ChangeModelButton", "wait 10", "click ModelButton(Clone)#2", "click Dialog/Button", "wait 30");
			Assert.Equal("1011(Clone)", Find<Building>("Building3").ModelObject.name);

			// Going to the quest screen and back rebuilds the town, so the model must come from
			// saved state; the server keeps currentModelNo 2.
			Do("click Button (btn_bottom_quest)", "wait 120", "click Button (btn_bottom_simcity)", "wait 120");
			Assert.Equal("1011(Clone)", Find<Building>("Building3").ModelObject.name);
			Assert.Contains("\"currentModelNo\":2", m_Server.State("town"));
		}

		[Fact]
		public void TheEvolutionScreenShowsTheCardsStatus()
		{
			OpenTown();
			Do("click Building2", "wait 30", "click 20.EvolveBoxButton", "wait 30");

			var menu = Find<TownEvolMenu>("TownEvolMenu");
			var cards = Player.stockCards;
			Assert.Equal(cards.Count, menu.Items.Count);
			// Counts only active star sprites of the first item, which must equal the first card's
			// rarity.
			var stars = menu.Items[0].transform.Find("Status/Stars").GetComponentsInChildren<UISprite>().Where(s => s.gameObject.activeSelf);
			Assert.Equal(cards[0].rarity, stars.Count());
			// The attribute sprite name is "att_0" followed by the element type, e.g. type 3 gives
			// "att_03".
			Assert.Equal("att_0" + cards[0].elementType, menu.Items[0].transform.Find("Status/Attribute").GetComponent<UISprite>().spriteName);
			Assert.Empty(FrameLoop.Exceptions);
		}

		[Fact]
		public void AnExploreDepartureSendsThePartyAndItsSkipMenuEndsIt()
		{
			OpenTown();
			int crystal = Status.crystal;
			Do("click Building1", "wait 30", "click 11.ExploreButton", "wait 10");
			Assert.Equal("Swordsman", Find<UILabel>("UI_DialogExploreRecommend(Clone)/Anchor/Label Unit1").text);

			Do("click BtnYes", "wait 30");
			Assert.True(Singleton<TownManager>.I.IsExploring());
			Assert.NotNull(Find<ExploreDeparture>("Explore_Departure_v2(Clone)"));
			Do("wait 240");
			Assert.Null(Commands.Find("Explore_Departure_v2(Clone)"));
			Assert.NotNull(Commands.Find("ExploreBalloon(Clone)"));

			Do("click Building1", "wait 30", "click 11.ExploreButton", "wait 30");
			// Skipping costs 60 crystals, checked against the player's status once the skip is
			// done.
			Assert.Equal("60", Find<UILabel>("ExploreSkipMenu/Dialog/Label Crystal").text);
			Do("click ExploreSkipMenu/Dialog/Button Action", "wait 30", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");

			Assert.False(Singleton<TownManager>.I.IsExploring());
			Assert.Equal(crystal - 60, Status.crystal);
			Assert.Null(Commands.Find("ExploreBalloon(Clone)"));
			Assert.Empty(FrameLoop.Exceptions);
		}
	}

	public class TradePostTests : GameTest
	{
		readonly ServerProcess m_Server;

		public TradePostTests(ServerFixture fixture) : base(fixture) { m_Server = fixture.Server; }

		[Fact]
		public void ATradePostBuiltFromTheShopTradesPotionsForASoulStoneSentToThePresentBox()
		{
			SignInToArea();
			Do("click Button (btn_bottom_simcity)", "wait 120", "click Button Shop", "wait 5", "click ShopBuilding1", "wait 5", "click BtnYes", "wait 30");
			Do("click Building5", "wait 30", "click 07.CompleteButton", "wait 5", "click BuildingSkipMenu/Button Action", "wait 60");
			Do("click Building5", "wait 30", "click 12.TradeShopButton", "wait 30");
			Assert.Equal("2", Find<UILabel>("TradeItem0/m_LabelRest").text);

			Do("click TradeItem0", "wait 5", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30", "click UI_Dialog(Clone)/Anchor/Button OK", "wait 30");
			// Potion stock ends at 7 and the Soul Stone goes to the present box, not to stock; one
			// of the item's two trades is left.
			Assert.Equal(7, Player.stockItems.Single(i => i.iId == 1).num);
			Assert.Contains("\"name\":\"Soul Stone\",\"num\":1,", m_Server.State("presents"));
			Assert.Equal("1", Find<UILabel>("TradeItem0/m_LabelRest").text);
		}
	}

	public class InnTests : GameTest
	{
		public InnTests(ServerFixture fixture) : base(fixture) { }

		static string[] Rows(string list)
		{
			// Texts of every label under the list except the count label, in hierarchy order, so
			// they compare row by row with stock order.
			return Commands.Find(list).GetComponentsInChildren<UILabel>().Where(l => l.name != "Label Count").Select(l => l.text).ToArray();
		}

		[Fact]
		public void TheInnListsWeaponsAndAccessories()
		{
			SignInToArea();
			Do(				"click Button (btn_bottom_deck)", "wait 120");
			var player = Player;

			Do("click TopMenu/Button Weapon", "wait 10");
			// Weapon rows must match the player's stock names in the same order, and the count
			// label their number.
			Assert.Equal(player.stockWeapons.Select(w => w.name), Rows("UI_Inn(Clone)/WeaponList"));
			Assert.Equal(player.stockWeapons.Count.ToString(), Find<UILabel>("WeaponTop/Label Count").text);

			Do("click BtnAccessory", "wait 10");
			Assert.Equal(new[] { "Lucky Charm" }, Rows("UI_Inn(Clone)/AccessoryList"));
			Assert.Null(Commands.Find("UI_Inn(Clone)/WeaponList"));
			Assert.Empty(FrameLoop.Exceptions);
		}
	}
}
