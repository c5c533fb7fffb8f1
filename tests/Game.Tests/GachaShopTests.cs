/*
 * Drives the gacha and the crystal shop with scripted UI commands against a test server, then
 * checks crystals, cards, tickets, stamps and store requests. GachaTest holds the shared steps.
 * OpenGacha signs in and opens the gacha screen, so every draw test calls it first. DrawFrom
 * presses a panel's button, accepts the price and polls frames until the multi-result page exists,
 * recording the character shown in the draw cut. Result, DrawnNames and LastDrawnInScene then read
 * that page and the gacha's stored result so the two can be compared. ShopTests points the network
 * host at its own seeded server and checks Billing.Requested, unchanged crystals and no new cards
 * after each purchase.
 */
using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>Starts the game, reaches the area and opens the gacha from the footer.</summary>
	public abstract class GachaTest : GameTest
	{
		/// <summary>
		/// The fixture's server process; tests search the text returned by State(key) for JSON
		/// fragments.
		/// </summary>
		protected readonly ServerProcess Server;

		protected GachaTest(ServerFixture fixture) : base(fixture) { Server = fixture.Server; }

		/// <summary>
		/// Looked up by the clone's name, so it only resolves while the gacha screen is open.
		/// </summary>
		protected UI_Gacha Gacha { get { return Find<UI_Gacha>("UI_Gacha(Clone)"); } }

		protected void OpenGacha()
		{
			SignInToArea();
			// The 90-frame wait lets the gacha screen and its panels load before any panel button
			// is clicked.
			Do("click Button (btn_bottom_gacha)", "wait 90");
		}

		/// <summary>
		/// Presses a draw button of a panel, says yes to the price and runs frames until the result page
		/// opens; gives the draw scene's last cut and the id of the character it showed there.
		/// </summary>
		protected string DrawFrom(int panel, string button)
		{
			// The 30-frame wait gives the price dialog time to appear before its Yes button is
			// clicked.
			Do("click UI_GachaCharaCrystal" + panel + "/Buttons/" + button, "wait 30", "click UI_Dialog(Clone)/Anchor/Button Yes");
			// Stays null if no matching cut is seen before the loop ends.
			string shown = null;
			// Runs at most 90 frames and stops as soon as Result finds the result page, which
			// DrawnNames and the callers' asserts need.
			for (int frame = 0; frame < 90 && Result == null; frame++)
			{
				// Only a Player whose parent's name starts with this cut prefix counts; the prefix
				// also matches "CharacterGacha_eleven_Cut03_Redcarpet", so the legend draw is
				// caught by the same search.
				var player = UnityEngine.Object.FindObjectsOfType<Player>().FirstOrDefault(p => p.transform.parent != null && p.transform.parent.name.StartsWith("CharacterGacha_eleven_Cut03"));
				// Overwritten on every frame that finds one, so the character kept is the last one
				// seen, formatted "parentName cId" to match LastDrawnInScene.
				if (player != null) shown = player.transform.parent.name + " " + player.unit.Card.cId;
				Do("wait 1");
			}
			return shown;
		}

		/// <summary>
		/// Builds the expected DrawFrom string from the last entry of the result order; for cut "X"
		/// and cId 7 it gives "X(Clone) 7".
		/// </summary>
		protected string LastDrawnInScene(string cut) { return cut + "(Clone) " + Gacha.GachaResult.order.Last().cId; }

		/// <summary>
		/// Null while the result page is absent, which ends DrawFrom's loop and backs the Null
		/// asserts after refused draws.
		/// </summary>
		protected UI_GachaCharaResultMulti Result { get { return Find<UI_GachaCharaResultMulti>("UI_GachaCharaResultMulti(Clone)"); } }

		protected string[] DrawnNames()
		{
			// One label per result icon, in icon order; a new character's label ends in " NEW",
			// which the ten-draw test strips before comparing.
			return Result.Icons.Select(i => i.GetComponentInChildren<UILabel>().text).ToArray();
		}
	}

	public class GachaDrawTests : GachaTest
	{
		public GachaDrawTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void OneAndTenDrawsTakeTheirCrystalsShowTheDrawnCharactersAndAdvanceTheStamp()
		{
			OpenGacha();
			// Crystals before both draws; later asserts subtract the total cost from this.
			int crystal = Player.status.crystal;

			DrawFrom(0, "Single/Gacha Single Button");
			Assert.Single(DrawnNames());
			// A single draw on panel 0 costs 50 crystals.
			Assert.Equal(crystal - 50, Player.status.crystal);
			// Back to the gacha screen, so the next DrawFrom finds the panel buttons.
			Do("click Button Back", "wait 10");
			// Card count taken after the single draw, so only the ten-draw's new characters are
			// counted against it.
			int cards = Player.stockCards.Count;

			string shown = DrawFrom(0, "Eleven/Gacha Eleven Button");
			Assert.Equal(LastDrawnInScene("CharacterGacha_eleven_Cut03"), shown);
			var names = DrawnNames();
			Assert.Equal(10, names.Length);
			// 550 covers both draws: 50 for the single and 500 for the ten.
			Assert.Equal(crystal - 550, Player.status.crystal);
			// new characters join the player; the rest come as runes
			Assert.Equal(cards + Result.IsNew.Count(n => n), Player.stockCards.Count);
			// The icons appear in the same order as the stored result, once the " NEW" suffix is
			// removed.
			Assert.Equal(Gacha.GachaResult.order.Select(o => o.card.name), names.Select(n => n.Replace(" NEW", "")));

			Do("click Button Back", "wait 10");
			var stamp = Find<UI_GachaStampDetail>("UI_GachaCharaCrystal0/Stamp");
			// Only one stamp after the single and the ten-draw; the two sprite names below show
			// the first slot filled and the second empty.
			Assert.Equal(1, stamp.Model.CurrentGetStampPerSheet);
			Assert.Equal("icn_stamp_on", Find<UISprite>("UI_GachaCharaCrystal0/Stamp/Stamp1").spriteName);
			Assert.Equal("icn_stamp_off", Find<UISprite>("UI_GachaCharaCrystal0/Stamp/Stamp2").spriteName);
		}

		[Fact]
		public void TheModeButtonTurnsTheCharacterPanelBetween3DAnd2D()
		{
			OpenGacha();
			var info = Find<UI_GachaCharaInformation>("UI_GachaCharaCrystal0/Information");

			Do("click UI_GachaCharaCrystal0/Information/Button ModeChange");
			// Depth 6 marks the view in front: the first click brings bastup forward, the second
			// brings modelView back.
			Assert.Equal(6, info.bastup.depth);
			Do("click UI_GachaCharaCrystal0/Information/Button ModeChange");
			Assert.Equal(6, info.modelView.depth);
		}
	}

	public class StampCardTests : GachaTest
	{
		public StampCardTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void AFullStampCardPutsItsRewardInThePresentBox()
		{
			OpenGacha();
			// Five ten-draws are needed before the stamp card reports 5 stamps.
			for (int card = 0; card < 5; card++)
			{
				DrawFrom(0, "Eleven/Gacha Eleven Button");
				Do("click Button Back", "wait 10");
			}

			Assert.Equal(5, Find<UI_GachaStampDetail>("UI_GachaCharaCrystal0/Stamp").Model.CurrentGetStampPerSheet);
			// The full card's reward shows in the server's presents state with its name, count and
			// message.
			Assert.Contains("\"name\":\"Crystal\",\"num\":500,\"message\":\"A stamp for every ten draws.\"", Server.State("presents"));
		}

		[Fact]
		public void TheStampButtonOpensTheStampCardsPage()
		{
			OpenGacha();
			Do("click UI_GachaCharaCrystal0/Stamp/Gacha Stamp Button", "wait 5");
			// Only the most recently loaded URL is checked.
			Assert.Contains("notification/news/gachastamp", UnityEngine.Object.FindObjectOfType<WebViewObject>().LoadedUrls.Last());
		}
	}

	public class LegendGachaTests : GachaTest
	{
		public LegendGachaTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheLegendGachaDrawsOnlyLegendsOnTheRedCarpetAndAShortageOfCrystalsDrawsNothing()
		{
			OpenGacha();
			string shown = DrawFrom(1, "Eleven/Gacha Eleven Button");
			Assert.Equal(LastDrawnInScene("CharacterGacha_eleven_Cut03_Redcarpet"), shown);
			// Every drawn card of the legend panel has rarity 5.
			Assert.All(Gacha.GachaResult.order, o => Assert.Equal(5, o.card.rarity));
			Do("click Button Back", "wait 10");
			// Crystals left after the first legend draw; the refused second draw must leave them
			// unchanged.
			int crystal = Player.status.crystal;

			// Clicked directly rather than through DrawFrom, because no result page should appear;
			// the last wait lets the shortage dialog open.
			Do("click UI_GachaCharaCrystal1/Buttons/Eleven/Gacha Eleven Button", "wait 30", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");

			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.CMN_CRYSTAL_SHORTAGE_AND_BUY), DialogText());
			Assert.Null(Result);
			Assert.Equal(crystal, Player.status.crystal);
		}
	}

	public class TicketAndFreeGachaTests : GachaTest
	{
		public TicketAndFreeGachaTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>
		/// Sums num over every stock item with iId 50, so tickets held in several entries count
		/// together.
		/// </summary>
		static int Tickets { get { return Player.stockItems.Where(i => i.iId == 50).Sum(i => i.num); } }

		[Fact]
		public void ATicketDrawTakesATicketTheFreeDrawIsGoneOnceTakenTodayAndNoTicketIsTheTicketsShortage()
		{
			OpenGacha();
			int crystal = Player.status.crystal;
			int tickets = Tickets;

			DrawFrom(2, "Single/Gacha Single Button");
			Assert.Single(DrawnNames());
			Assert.Equal(tickets - 1, Tickets);
			Do("click Button Back", "wait 10");

			// Before the free draw some master carries freeGachaInfo; after it, none does.
			Assert.Contains(Gacha.GachaMasters, m => m.freeGachaInfo != null);
			DrawFrom(3, "Single/Gacha Single Button");
			Assert.Single(DrawnNames());
			Do("click Button Back", "wait 10");

			// Neither the ticket draw nor the free draw took crystals.
			Assert.Equal(crystal, Player.status.crystal);
			Assert.DoesNotContain(Gacha.GachaMasters, m => m.freeGachaInfo != null);

			// the second ticket goes, then the shortage is the ticket's
			DrawFrom(2, "Single/Gacha Single Button");
			// A third ticket draw attempt after the tickets have run out; the waits let the error
			// dialog appear.
			Do("click Button Back", "wait 10", "click UI_GachaCharaCrystal2/Buttons/Single/Gacha Single Button", "wait 30", "click UI_Dialog(Clone)/Anchor/Button Yes", "wait 30");
			Assert.Equal(0, Tickets);
			Assert.Equal(Singleton<MessageManager>.I.GetErrorMessage(App.Network.Error.ERR_TICKET_NOT_ENOUGH), DialogText());
		}
	}

	/// <summary>The server stand-in for a player who registered a birthday earlier, as the shop asks before selling.</summary>
	public sealed class BirthdayServerFixture : SeedServerFixture
	{
		/// <summary>
		/// The seed callback sets the user's birthday field before the base fixture uses the seed.
		/// </summary>
		public BirthdayServerFixture() : base(seed => seed["user"]["birthday"] = "2000-01-01") { }
	}

	public class ShopTests : GachaTest, IClassFixture<BirthdayServerFixture>
	{
		public ShopTests(ServerFixture fixture, BirthdayServerFixture shop) : base(fixture)
		{
			// Every request from these tests goes to this fixture's server, while the inherited
			// Server field still holds the shared fixture's process.
			NetworkManager.APP_HOST = shop.Server.Url;
		}

		static UI_PurchaseListItem Product(string productId)
		{
			// Single throws unless exactly one list item has the product id.
			return UnityEngine.Object.FindObjectsOfType<UI_PurchaseListItem>().Single(i => i.m_Info.productId == productId);
		}

		void OpenCrystalShop()
		{
			SignInToArea();
			Do("click Button (btn_bottom_shop)", "wait 10");
			// The Purchase1 button must exist and show its limit label before the crystal list is
			// opened.
			Assert.True(Find<UI_ShopKrButton>("Button Purchase1") != null);
			Assert.Equal("Until 12/31", Find<UI_ShopKrButton>("Button Purchase1").LabelLimitDate.text);
			Do("click Button Jewel", "wait 10");
		}

		[Fact]
		public void TheShopListsItsProductsAndAPurchaseEndsUnpaidWithNothingGiven()
		{
			OpenCrystalShop();
			int crystal = Player.status.crystal;
			var names = UnityEngine.Object.FindObjectsOfType<UI_PurchaseListItem>().Select(i => i.m_Info.name);
			// Sorted by name so the check does not depend on the order of objects in the scene.
			Assert.Equal(new[] { "100 Crystals", "550 Crystals", "First-time 300 Crystals" }, names.OrderBy(n => n));
			Do("click Button (News)", "wait 10");
			Assert.Contains("notification/news/crystalsale", Find<WebViewObject>("UI_Notification(Clone)").LoadedUrls[0]);
			Do("click Button (btn_back) Notification", "wait 10");

			// The item's "Button BG" child is clicked through UICamera because items are found by
			// product id, not by a path.
			UICamera.Click(Product("crystal_100").transform.Find("Button BG").gameObject);
			Do("wait 10");

			// Billing.Requested holds the product ids sent to the store: exactly one here.
			Assert.Equal(new[] { "crystal_100" }, Billing.Requested);
			Assert.Null(Commands.Find("UI_Purchase(Clone)"));
			Assert.NotNull(Commands.Find("UI_ShopKr(Clone)"));
			// The purchase ends unpaid, so no crystals are added.
			Assert.Equal(crystal, Player.status.crystal);
		}

		[Fact]
		public void AProductTheServerRefusesNeverReachesTheStore()
		{
			OpenCrystalShop();

			UICamera.Click(Product("crystal_first").transform.Find("Button BG").gameObject);
			Do("wait 10");

			Assert.Equal(Singleton<MessageManager>.I.GetErrorMessage(App.Network.Error.ERR_GOLD_OUT_OF_PURCHASE_LIMIT), DialogText());
			// The server refuses the product first, so nothing reaches the store.
			Assert.Empty(Billing.Requested);

			// the list that the refusal refreshes holds each of the three products once
			Do("click UI_Dialog(Clone)/Anchor/Button OK", "wait 10");
			// After the refresh the list holds three items, one per product.
			Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<UI_PurchaseListItem>().Length);
		}

		[Fact]
		public void TheOncePurchaseGachaGoesToTheStoreAndEndsUnpaidWithNothingDrawn()
		{
			OpenGacha();
			int crystal = Player.status.crystal, cards = Player.stockCards.Count;
			// The price label of the once-purchase button on panel 4.
			Assert.Equal("1,200", Find<UILabel>("UI_GachaCharaCrystal4/Buttons/Button_OncePurchase(Clone)/Button/Price").text);

			Do("click UI_GachaCharaCrystal4/Buttons/Button_OncePurchase(Clone)/Button", "wait 30");

			Assert.Equal(new[] { "starter_gacha" }, Billing.Requested);
			Assert.Null(Result);
			Assert.Equal(crystal, Player.status.crystal);
			// Neither crystals nor cards change, since the purchase ends unpaid.
			Assert.Equal(cards, Player.stockCards.Count);
		}

		[Fact]
		public void AWebPagesDirectBuyReachesTheStoreAndEndsUnpaidWithNothingGiven()
		{
			SignInToArea();
			int crystal = Player.status.crystal;

			// The "page purchase_buy:starter_pack" command sends a buy action as if it came from
			// the opened web page.
			Do("click Button (btn_bottom_shop)", "wait 10", "click Button Purchase1", "wait 10", "page purchase_buy:starter_pack", "wait 10");

			Assert.Equal(new[] { "starter_pack" }, Billing.Requested);
			Assert.Null(Commands.Find("UI_Purchase(Clone)"));
			Assert.Equal(crystal, Player.status.crystal);
		}
	}
}
