/*
 * Checks the town's building menu buttons, the castle's exploration and the inn's screens by
 * scripting clicks, drags and waits on the client. Town tests share `TownButtonTest`'s helpers,
 * which open the town, buy a shop row, and complete or level up a building through its skip menu.
 * Assertions read the client's labels and managers. Some also read the server's stored town and
 * status JSON through the fixture's server process, to prove changes were sent. Buildings are
 * named in placement order, so each purchase's name follows from how many buildings came before
 * it.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The town's building menu buttons and the castle's exploration, from the host's start with the shipped seed; a class's
	/// tests share its server's player, so those that build or spend have a class of their own.
	/// </summary>
	public abstract class TownButtonTest : GameTest
	{
		/// <summary>
		/// Gives tests the server's stored state, searched as JSON text for fields such as `posX`,
		/// `money` and `bId`.
		/// </summary>
		protected readonly ServerProcess m_Server;

		protected TownButtonTest(ServerFixture fixture) : base(fixture) { m_Server = fixture.Server; }

		protected void OpenTown()
		{
			SignInToArea();
			Do("click Button (btn_bottom_simcity)", "wait 120");
		}

		/// <summary>Buys the shop's row; it goes up as Building5 (then 6 ...).</summary>
		protected void Buy(int row)
		{
			// Opens the shop, picks the row, confirms, and waits for the new building to be
			// placed.
			Do("click Button Shop", "wait 5", "click ShopBuilding" + row, "wait 5", "click BtnYes", "wait 30");
		}

		protected void CompleteNow(string building)
		{
			// Pays through the skip menu's action, so the building's remaining work ends at once.
			Do("click " + building, "wait 30", "click 07.CompleteButton", "wait 5", "click BuildingSkipMenu/Button Action", "wait 60");
		}

		protected void LevelUpNow(string building)
		{
			// Starts the level-up, then completes it at once, so another level-up can follow
			// directly.
			Do("click " + building, "wait 30", "click 08.LevelUpButton", "wait 5", "click BtnYes", "wait 30");
			CompleteNow(building);
		}
	}

	public class TownMoveAndInfoTests : TownButtonTest
	{
		public TownMoveAndInfoTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ADragMovesTheHouseInMoveAndItsNewPlaceIsSentOnLeavingOrOnTappingAnotherBuilding()
		{
			OpenTown();
			Do("click Building3", "wait 30", "click 04.MoveButton", "wait 10");
			// Drags the house 100 points to the right while move mode is on.
			Do("gesture DragStart 300 300", "gesture Drag 400 300", "wait 5", "gesture DragEnd 400 300");
			float x = Find<Building>("Building3").transform.localPosition.x;
			// Only a bound is checked here. The exact x is kept for the later comparisons.
			Assert.True(x > -250f);

			// Leaving town and returning reloads the house. Its x must equal the rounded drag
			// result, and the server's `posX` must hold the same integer, so leaving sent the
			// place.
			Do("click Button (btn_bottom_quest)", "wait 120", "click Button (btn_bottom_simcity)", "wait 120");
			Assert.Equal(Mathf.Round(x), Find<Building>("Building3").transform.localPosition.x);
			Assert.Contains("\"posX\":" + Mathf.RoundToInt(x), m_Server.State("town"));

			// The second move ends by tapping another building instead of leaving, and that must
			// send the new x as well.
			Do("click Building3", "wait 30", "click 04.MoveButton", "wait 10", "gesture DragStart 400 300", "gesture Drag 500 300", "wait 5", "gesture DragEnd 500 300", "click Building2", "wait 30");
			Assert.Contains("\"posX\":" + Mathf.RoundToInt(Find<Building>("Building3").transform.localPosition.x), m_Server.State("town"));
		}

		[Fact]
		public void TheInfoMenuShowsTheHouseAndItsCloseDeselectsIt()
		{
			OpenTown();
			Do("click Building3", "wait 30", "click 06.InfoButton", "wait 10");
			Assert.Equal("House Lv.1", Find<UILabel>("BuildingInfoMenu/Label Name").text);

			Do("click BuildingInfoMenu/Button Close", "wait 10");
			Assert.Null(Commands.Find("BuildingInfoMenu"));
			// Closing the info menu also clears the town's target building.
			Assert.Null(Singleton<TownManager>.I.GetTargetBuilding());
		}
	}

	public class TownCancelAndTicketTests : TownButtonTest
	{
		public TownCancelAndTicketTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ACancelledWorkGivesItsGoldBackATicketShortensAnotherAndARefusedTicketIsOfferedAgain()
		{
			OpenTown();
			// Gold is read before buying. After the cancel, the label must show the same amount
			// formatted with `#,0`, for example 12345 as "12,345".
			int gold = Player.status.gold;
			Buy(0);
			Do("click Building5", "wait 30", "click 05.CancelButton", "wait 10", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");
			Assert.Null(Commands.Find("Building5"));
			Assert.Equal(gold.ToString("#,0"), Find<UILabel>("m_TopMenu/m_LabelGold").text);

			// The cancelled building's name is not reused, so this purchase becomes Building6.
			Buy(0);
			var house = Find<Building>("Building6");
			Do("click Building6", "wait 30", "click 25.BuildTimeTicketButton", "wait 10");
			Assert.Equal("1", Find<UILabel>("UI_BuildTimeShortenTicketDialog/Label TicketNum").text);
			Do("click UI_BuildTimeShortenTicketDialog/BtnYes", "wait 30");
			// Using the one ticket leaves at most 300 seconds of work, and the ticket stock drops
			// to 0.
			Assert.True(house.GetConstructionRemainingTime().TotalSeconds <= 300);
			Assert.Equal(0, Player.stockItems.Single(i => i.iId == TownManager.BUILD_TIME_SHORTEN_TICKET_ID).num);

			Buy(0);
			// With no ticket left, the dialog's yes leads to a dialog that is closed with OK.
			// Opening the ticket button again offers the dialog once more, showing 0.
			Do("click Building7", "wait 30", "click 25.BuildTimeTicketButton", "wait 10", "click UI_BuildTimeShortenTicketDialog/BtnYes", "wait 30", "click UI_Dialog(Clone)/Anchor/Button OK");
			Do("click Building7", "wait 30", "click 25.BuildTimeTicketButton", "wait 10");
			Assert.Equal("0", Find<UILabel>("UI_BuildTimeShortenTicketDialog/Label TicketNum").text);
		}
	}

	public class TownComposeTests : TownButtonTest
	{
		public TownComposeTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TwoTopLevelHousesCombineIntoAManor()
		{
			OpenTown();
			// Completes a second house, then levels both twice, so both are at the level the
			// compose menu offers.
			Buy(0);
			CompleteNow("Building5");
			LevelUpNow("Building3");
			LevelUpNow("Building3");
			LevelUpNow("Building5");
			LevelUpNow("Building5");

			Do("click Building3", "wait 30", "click 09.ComposeButton", "wait 10");
			Assert.Equal("House Lv.3", Find<UILabel>("BuildingComposeMenu/Label Candidate").text);
			// Both source houses are removed, and the result is placed as the next building,
			// Building6.
			Do("click BuildingComposeMenu/BtnYes", "wait 60");
			Assert.Null(Commands.Find("Building3"));
			Assert.Null(Commands.Find("Building5"));
			Assert.Equal("Manor", Find<Building>("Building6").Data.name);
		}
	}

	public class TownDestroyTests : TownButtonTest
	{
		public TownDestroyTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ADecorationShowsItsDestroyButtonWhichTakesItAway()
		{
			OpenTown();
			// Shop row 2 is a decoration, and its destroy button shows a price of 300.
			Buy(2);
			Do("click Building5", "wait 30");
			Assert.Equal("300", Find<UILabel>("02.DestroyButton/Label").text);

			int gold = Player.status.gold;
			Do("click 02.DestroyButton", "wait 30");
			Assert.Null(Commands.Find("Building5"));
			// Destroying costs the 300 on the client and in the server's `money`. The entry with
			// `bId` 3 also leaves the server's town.
			Assert.Equal(gold - 300, Player.status.gold);
			Assert.Contains("\"money\":" + (gold - 300), m_Server.State("status"));
			Assert.DoesNotContain("\"bId\":3,", m_Server.State("town"));
			// No exception may have been raised by the frame loop during the steps.
			Assert.Empty(FrameLoop.Exceptions);
		}
	}

	public class TownExploreTests : TownButtonTest
	{
		public TownExploreTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheDepartureIsTappedAwayItsBalloonSelectsTheCastleAGuildTicketCallsThePartyBackAndTheNextSkipMenuHoldsOneCallButton()
		{
			OpenTown();
			// Starts an exploration from the castle and taps its departure scene away.
			Do("click Building1", "wait 30", "click 11.ExploreButton", "wait 10", "click BtnYes", "wait 30");
			Do("click ExploreCutSceneDeparture(Clone)/Button (BG)", "wait 5");
			Assert.Null(Commands.Find("ExploreCutSceneDeparture(Clone)"));

			// Tapping the exploration balloon selects the castle.
			Do("click ExploreBalloon(Clone)", "wait 30");
			Assert.Equal("Building1", Singleton<TownManager>.I.GetTargetBuilding().name);

			int crystal = Player.status.crystal;
			// Calling the party back through the skip menu ends exploring. Crystals are unchanged,
			// and the stock of that item id drops to 0.
			Do("click 11.ExploreButton", "wait 30", "click ExploreSkipMenu/Dialog/Button CallMonster", "wait 10", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");
			Assert.False(Singleton<TownManager>.I.IsExploring());
			Assert.Equal(crystal, Player.status.crystal);
			Assert.Equal(0, Player.stockItems.Single(i => i.iId == 20300010).num);

			// A second exploration's skip menu must hold exactly one `CallMonster` button, and
			// that button is disabled.
			Do("click Building1", "wait 30", "click 11.ExploreButton", "wait 10", "click BtnYes", "wait 30", "click ExploreCutSceneDeparture(Clone)/Button (BG)", "wait 5", "click Building1", "wait 30", "click 11.ExploreButton", "wait 30");
			Assert.False(Assert.Single(Commands.Find("ExploreSkipMenu/Dialog").GetComponentsInChildren<UIButton>(), b => b.name == "Button CallMonster").isEnabled);
			Assert.Empty(FrameLoop.Exceptions);
		}
	}

	/// <summary>The top menu's boost and the inn's screens, from the host's start with the shipped seed.</summary>
	public class InnButtonTests : InnTest
	{
		public InnButtonTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheBoostButtonTurnsToTheOtherBoost()
		{
			SignInToArea();
			var type = Find<UISprite>("BoostStatus/TypeSprite");
			string shown = type.spriteName;
			Assert.Contains(shown, new[] { "txt_boost_rune", "txt_boost_love" });
			Do("click BoostStatus", "wait 5");
			// The sprite must flip to the other of the two boost names, whichever was shown first.
			Assert.Equal(shown == "txt_boost_rune" ? "txt_boost_love" : "txt_boost_rune", type.spriteName);
		}

		[Fact]
		public void TheExBoardListsSortPanelSetsTheKeyAndOrder()
		{
			OpenSoulBoard();
			Do("click Button ExBoard", "wait 30", "click SkillItem101", "wait 10", "click Button Change", "wait 10", "click UI_ExBoardList(Clone)/Button Sort", "wait 10");
			// Picks rarity and descending order, then confirms. The panel closes, the list's title
			// names the key, and the order is saved in the common save data.
			Do("click Sort Rare", "click Order DESC", "click UI_ExBoardSortList(Clone)/Button OK", "wait 10");

			Assert.Null(Commands.Find("UI_ExBoardSortList(Clone)"));
			Assert.Equal(UI_ExBoard.SortTypeToMessage(ConfigModel.Param.SortTypeExBoard.Rare), Find<UILabel>("UI_ExBoardList(Clone)/Label SortTitle").text);
			Assert.Equal(ConfigModel.Param.SortOrder.DESC, Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.exboardOrder);
		}

		[Fact]
		public void TheUnitDetailsWeaponOpensItsSkillDetailAndItsCustomSkillsAndBothClose()
		{
			OpenInn();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button DeckEdit", "wait 10", "click Button Detail", "wait 10", "click Button Weapon", "wait 10");
			Assert.Equal("Bronze Sword", Find<UILabel>("UI_WeaponSkillDetail(Clone)/m_LabelName").text);

			Do("click UI_WeaponSkillDetail(Clone)/Button Custom", "wait 10");
			Assert.Equal("Bronze Sword", Find<UILabel>("UI_WeaponCustomSkillDetail(Clone)/m_LabelName").text);
			// Closing the custom detail, then the skill detail, returns to the unit detail.
			Do("click UI_WeaponCustomSkillDetail(Clone)/Button Close", "wait 10", "click UI_WeaponSkillDetail(Clone)/Button Close", "wait 10");
			Assert.Null(Commands.Find("UI_WeaponCustomSkillDetail(Clone)"));
			Assert.Null(Commands.Find("UI_WeaponSkillDetail(Clone)"));
			Assert.NotNull(Commands.Find("UI_UnitDetail_v3(Clone)"));
		}
	}

	public class InnOpenAllItemTests : InnTest
	{
		public InnOpenAllItemTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheOpenAllItemOpensEveryOneOfTheLancersSkills()
		{
			OpenInn();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button DeckEdit", "wait 10");
			// Clicks rows 0 and 2 twice each before OK to change the deck.
			Do("click UI_UnitListItem0", "click UI_UnitListItem2", "click UI_UnitListItem2", "click UI_UnitListItem0", "click Button OK", "wait 10");
			// The Lv100 open-all is confirmed, and afterwards all four skills show the learned
			// frame while that item's stock is 0.
			Do("click UI_UnitMenu(Clone)/Button Enhance", "wait 30", "click Lv100 Enable/Button Lv100", "wait 10", "click UI_UnitEnhanceDetailAllSkill(Clone)/Button OK", "wait 60");

			foreach (var no in new[] { 1, 2, 3, 4 }) Assert.Equal("frm_soul_learned", Find<UISprite>("SkillItem" + no + "/m_SpriteFrame").spriteName);
			Assert.Equal(0, Player.stockItems.Single(i => i.iId == 20500010).num);
		}
	}

	public class InnFullOpenTests : InnTest
	{
		public InnFullOpenTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void AClassedUpLeadersFullOpenLearnsItsLearnableSkillsAndRaisesRarityAndCost()
		{
			OpenInn();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button Enhance", "wait 30");
			// Two limit breaks and a class up come before the leader's enhance screen is reopened.
			Do("click Button LimitBreak", "wait 5", "click Button OK", "wait 30", "click Button LimitBreak", "wait 5", "click Button OK", "wait 30");
			Do("click Button Back", "wait 10", "click UI_UnitMenu(Clone)/Button ClassUp", "wait 90", "click UI_UnitMenu(Clone)/Button Enhance", "wait 30");
			int soul = Player.status.soul, crystal = Player.status.crystal;

			// Paying with crystals first asks to confirm the named skills. After yes, the
			// rarity-and-cost message follows, 40 crystals are spent and soul is unchanged.
			Do("click Button FullOpen", "wait 10", "click Button Crystal", "wait 30");
			Assert.Equal("Learn HP Up, Star Up?", DialogText());
			AnswerDialog("Button Yes");
			Do("wait 60");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_RARITY_AND_COST_UP), DialogText());
			Assert.Equal(soul, Player.status.soul);
			Assert.Equal(crystal - 40, Player.status.crystal);
			// The leader's rarity becomes 4, and skill 2 then shows as learnable.
			Assert.Equal(4, Player.CurrentDeck.HandLeaderUnit.Card.rarity);
			Assert.Equal("frm_soul_learnable", Find<UISprite>("SkillItem2/m_SpriteFrame").spriteName);
		}
	}
}
