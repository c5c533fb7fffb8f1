/*
 * Tests the inn, the weapon screens, the soul board, the brigade status and character evolution,
 * each against a server whose player data fits the test. SeedServerFixture reads seed.json, lets a
 * subclass change the JSON, writes it to a temp file and starts a server process that reads that
 * file through GAME_SERVER_SEED. A test class that takes such a fixture as an xUnit class fixture
 * points NetworkManager.APP_HOST at that server in its constructor. The other classes use the
 * shared ServerFixture's data unchanged. InnTest and EvolutionTest hold the click paths that
 * several tests share.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The server stand-in in its own process with its seed changed for a test class's player.</summary>
	public abstract class SeedServerFixture : IDisposable
	{
		public readonly ServerProcess Server;
		/// <summary>
		/// GetTempFileName already creates the empty file that the changed seed is written into.
		/// </summary>
		readonly string m_Seed = Path.GetTempFileName();

		protected SeedServerFixture(Action<JObject> change)
		{
			// The seed is read from the test output directory and changed in memory, so seed.json
			// itself is never modified.
			var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
			change(seed);
			File.WriteAllText(m_Seed, seed.ToString());
			// The variable is set only while this one server starts. The finally clears it even if
			// Start throws, so later server starts use the default seed.
			Environment.SetEnvironmentVariable("GAME_SERVER_SEED", m_Seed);
			try { Server = ServerProcess.Start(); }
			finally { Environment.SetEnvironmentVariable("GAME_SERVER_SEED", null); }
		}

		public void Dispose()
		{
			// The server is stopped before its seed file is deleted.
			Server.Dispose();
			File.Delete(m_Seed);
		}
	}

	/// <summary>A player who has drawn two new characters from the gacha: each joins every deck after the battle members, as a draw adds it.</summary>
	public sealed class DrawnServerFixture : SeedServerFixture
	{
		public DrawnServerFixture() : base(seed =>
		{
			var cards = (JArray)seed["cards"];
			// Takes the first two pool entries whose cId no card has yet. ToList fixes both picks
			// before any card is added.
			foreach (var picked in seed["gacha"]["pool"].Where(p => !cards.Any(c => (int)c["cId"] == (int)p["cId"])).Take(2).ToList())
			{
				var card = (JObject)picked.DeepClone();
				// Each new ucId is one above the highest existing one. If the highest is 12, the
				// cards get "13" and then "14", because the first added card counts in the second
				// round.
				string ucId = (cards.Max(c => (int)c["ucId"]) + 1).ToString();
				// The pool's weight field is dropped, and cardId is copied from cId so the entry
				// matches the shape of a card.
				card.Remove("weight");
				card["ucId"] = ucId;
				card["cardId"] = card["cId"];
				card["level"] = 1;
				cards.Add(card);
				// Each drawn card is appended to every deck's units after the existing members,
				// with uwId "0" and an empty uaIds.
				foreach (var deck in (JArray)seed["decks"]) ((JArray)deck["units"]).Add(new JObject { ["ueId"] = ucId, ["ucId"] = ucId, ["uwId"] = "0", ["uaIds"] = new JArray() });
			}
		}) { }
	}

	/// <summary>Starts the game, reaches the area and opens the inn from the footer.</summary>
	public abstract class InnTest : GameTest
	{
		protected InnTest(ServerFixture fixture) : base(fixture) { }

		/// <summary>As the player of a test class's own seed.</summary>
		protected InnTest(ServerFixture fixture, SeedServerFixture seed) : base(fixture)
		{
			// The shared fixture still goes to the base class, but requests now go to the seeded
			// server of this test class.
			NetworkManager.APP_HOST = seed.Server.Url;
		}

		protected void OpenInn()
		{
			SignInToArea();
			// The footer's deck button opens the inn from the area.
			Do("click Button (btn_bottom_deck)", "wait 90");
		}

		/// <summary>The inn's soul board of the party's leader.</summary>
		protected void OpenSoulBoard()
		{
			OpenInn();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button Enhance", "wait 30");
		}

		protected void AnswerDialog(string button)
		{
			// Waits for the dialog, clicks the given button under its anchor and waits again for
			// the dialog to close.
			Do("wait 30", "click UI_Dialog(Clone)/Anchor/" + button, "wait 30");
		}
	}

	public class DeckEditTests : InnTest, IClassFixture<DrawnServerFixture>
	{
		public DeckEditTests(ServerFixture fixture, DrawnServerFixture drawn) : base(fixture, drawn) { }

		[Fact]
		public void ThePartyMenuSwapsABattleMemberForAUnitFromTheStock()
		{
			OpenInn();
			// The names are read before editing, and the first four are the current battle
			// members.
			var names = Player.stockCards.Select(c => c.name).ToArray();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button DeckEdit", "wait 10");
			var list = Find<UI_UnitEditList>("UI_UnitEditList(Clone)");
			Assert.Equal(names.Take(4), list.SelectUnits.Select(u => u.Name));

			// Item1 leaves the party and item4, the first drawn card, takes its slot. The deck
			// becomes names 0, 4, 2 and 3, and OK returns to the unit menu.
			Do("click UI_UnitListItem1", "click UI_UnitListItem4", "click Button OK", "wait 10");

			Assert.NotNull(Commands.Find("UI_UnitMenu(Clone)"));
			Assert.Equal(new[] { names[0], names[4], names[2], names[3] }, Player.CurrentDeck.HandUnits.Select(u => u.Name));
		}
	}

	public class PartySwapTests : InnTest
	{
		public PartySwapTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ThePartyMenuSwapsTheLeaderWithTheThirdMember()
		{
			OpenInn();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button DeckEdit", "wait 10");

			// both out of their slots, then each into the other's
			Do("click UI_UnitListItem0", "click UI_UnitListItem2", "click UI_UnitListItem2", "click UI_UnitListItem0", "click Button OK", "wait 10");

			Assert.Equal(new[] { "Lancer", "Mage", "Swordsman" }, Player.CurrentDeck.HandUnits.Select(u => u.Name));
		}
	}

	public class UnitSaleTests : InnTest, IClassFixture<DrawnServerFixture>
	{
		public UnitSaleTests(ServerFixture fixture, DrawnServerFixture drawn) : base(fixture, drawn) { }

		[Fact]
		public void AUnitOutsideTheBattleMembersIsSoldForItsPriceAfterANoLeavesTheListWorking()
		{
			OpenInn();
			int money = Player.status.money;
			// Index 4 is the first card added by DrawnServerFixture, which is not a battle member.
			var sold = Player.stockCards[4];
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button Sell", "wait 10", "click UI_UnitListItem4");
			// The total is formatted with "#,0", so a price of 1500 shows as "1,500".
			Assert.Equal(sold.sMoney.ToString("#,0"), Find<UILabel>("UI_UnitSellList(Clone)/Label TotalPrice").text);

			// The first OK is answered No, which must leave the list usable. The second OK shows
			// the unit's name, and Yes sells the unit for its sMoney and returns to the unit menu.
			Do("click Button OK");
			AnswerDialog("Button No");
			Do("click Button OK");
			Assert.Equal(sold.name, DialogText());
			AnswerDialog("Button Yes");

			Assert.DoesNotContain(Player.stockCards, c => c.ucId == sold.ucId);
			Assert.Equal(money + sold.sMoney, Player.status.money);
			Assert.NotNull(Commands.Find("UI_UnitMenu(Clone)"));
		}
	}

	public class UnitSaleRefusalTests : InnTest
	{
		public UnitSaleRefusalTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ABattleMemberIsNotSoldAndTheListStillCloses()
		{
			OpenInn();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button Sell", "wait 10");
			// Item0 is the leader, so the sale is refused with a warning, and Swordsman stays in
			// stock.
			Do("click UI_UnitListItem0", "click Button OK");

			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_FAVARITE), DialogText());
			AnswerDialog("Button OK");
			Assert.Contains(Player.stockCards, c => c.name == "Swordsman");
			Do("click Button Back", "wait 10");
			Assert.Null(Commands.Find("UI_UnitSellList(Clone)"));
			Assert.NotNull(Commands.Find("UI_UnitMenu(Clone)"));
		}
	}

	public class WeaponCustomTests : InnTest
	{
		public WeaponCustomTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ALockedSkillSlotKeepsItsSkillWhenAMaterialIsCombinedIn()
		{
			OpenInn();
			// The Stored Spear is first taken out of warehouse 1, so that it is in stock when the
			// weapons are customised.
			Do("click TopMenu/Button Weapon", "wait 5", "click WeaponTop/Button Storage", "wait 10", "click Warehouse1", "wait 10");
			Do("click Button StorageTab", "click UI_WeaponListItem0", "click Button OK", "wait 10", "click Button Back", "click Button Back", "wait 10");
			Do("click Button (Custom) WeaponTop", "wait 10", "click UI_WeaponListItem0", "click Button OK", "wait 5");
			Assert.Equal(UI_WeaponEditList.MODE.CUSTOM_MATERIAL, Find<UI_WeaponEditList>("UI_WeaponEditList(Clone)").Mode);

			// Lock1 locks the first skill slot before the material is chosen. After combining, the
			// sword has both Edge and Fury at level 7, and the spear has been used up.
			Do("click Button Lock1", "wait 10");
			Assert.True(Commands.Find("UI_WeaponEditList(Clone)/Lock1") != null);
			Do("click UI_WeaponListItem3", "click Button OK", "wait 10");

			var sword = Player.stockWeapons.Single(w => w.name == "Bronze Sword");
			Assert.Equal(new[] { "Edge", "Fury" }, sword.Combine.skillNames);
			Assert.Equal(7, sword.level);
			Assert.DoesNotContain(Player.stockWeapons, w => w.name == "Stored Spear");
		}
	}

	public class WeaponEvolveTests : InnTest
	{
		public WeaponEvolveTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void AWeaponEvolvesForMoneyUpToItsMaximum()
		{
			OpenInn();
			int money = Player.status.money;
			Do("click TopMenu/Button Weapon", "wait 5", "click OriginalPos/Button Evolve", "wait 10");

			// One evolution costs 1000 money and raises the sword to step 1 with 132 attack.
			Do("click UI_WeaponListItem0", "click Button OK", "wait 10");
			var sword = Player.stockWeapons.Single(w => w.name == "Bronze Sword");
			Assert.Equal(1, sword.evolStep);
			Assert.Equal(132, sword.atk);
			Assert.Equal(money - 1000, Player.status.money);

			// Two more attempts raise the step only once more, to 2, and charge only 1000 more. So
			// at the maximum the third attempt neither evolves nor costs anything.
			Do("click UI_WeaponListItem0", "click Button OK", "wait 10", "click UI_WeaponListItem0", "click Button OK", "wait 10");
			Assert.Equal(2, Player.stockWeapons.Single(w => w.name == "Bronze Sword").evolStep);
			Assert.Equal(money - 2000, Player.status.money);
		}
	}

	public class WeaponAppearanceTests : InnTest
	{
		readonly ServerProcess m_Server;

		public WeaponAppearanceTests(ServerFixture fixture) : base(fixture) { m_Server = fixture.Server; }

		[Fact]
		public void AWeaponTakesItsOtherLookFromTheWeaponList()
		{
			OpenInn();
			Do("click TopMenu/Button Weapon", "wait 5", "click Button Enhance", "wait 10", "click UI_WeaponListItem0", "wait 10");
			// The second model button picks appearance 11. The check covers the player data, the
			// wp11 model shown in the scene and the server's stored weapons JSON.
			Do("click Button StatusChange", "wait 10", "click ModelButton(Clone)#2", "click Dialog/Button", "wait 30");

			Assert.Equal(11, Player.stockWeapons.Single(w => w.name == "Bronze Sword").appearanceId);
			Assert.NotNull(Commands.Find("m_WeaponObjectParent/wp11(Clone)"));
			Assert.Contains("\"appearanceId\":11,", m_Server.State("weapons"));
		}
	}

	public class WarehouseTests : InnTest
	{
		public WarehouseTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void WeaponsAndAccessoriesComeOutOfTheWarehouseAndGoBack()
		{
			OpenInn();
			Do("click TopMenu/Button Weapon", "wait 5", "click WeaponTop/Button Storage", "wait 10", "click Warehouse1", "wait 10");
			var weapons = Find<UI_WeaponEditList>("UI_WeaponEditList(Clone)");
			// Taking the spear out empties the storage list. Putting item3 back in stores it again
			// and removes it from the stock.
			Do("click Button StorageTab", "click UI_WeaponListItem0", "click Button OK", "wait 10");
			Assert.Contains(Player.stockWeapons, w => w.name == "Stored Spear");
			Assert.Empty(weapons.StorageWeapons);
			Do("click Button StorageTab", "click UI_WeaponListItem3", "click Button OK", "wait 10");
			Assert.DoesNotContain(Player.stockWeapons, w => w.name == "Stored Spear");
			Assert.Equal(new[] { "Stored Spear" }, weapons.StorageWeapons.Select(w => w.name));

			// Lucky Charm is stored from the accessory stock. The storage tab then takes Stored
			// Charm out, so the two charms change places.
			Do("click Button Back", "click Accessory1", "wait 10", "click UI_AccessoryListItem0", "click Button OK", "wait 10");
			Assert.DoesNotContain(Player.stockAccessories, a => a.name == "Lucky Charm");
			Do("click Button StorageTab", "click UI_AccessoryListItem0", "click Button OK", "wait 10");
			var accessories = Find<UI_AccessoryStorageList>("UI_AccessoryStorageList(Clone)");
			Assert.Equal(new[] { "Lucky Charm" }, accessories.StorageAccessories.Select(a => a.name));
			Assert.Contains(Player.stockAccessories, a => a.name == "Stored Charm");
		}

		[Fact]
		public void AnEquippedWeaponStaysOutOfTheWarehouse()
		{
			OpenInn();
			Do("click TopMenu/Button Weapon", "wait 5", "click WeaponTop/Button Storage", "wait 10", "click Warehouse1", "wait 10");
			// The first weapon in stock is equipped, so choosing it stores nothing, and the
			// selection is cleared.
			Do("click UI_WeaponListItem0", "click Button OK", "wait 10");

			Assert.Contains(Player.stockWeapons, w => w.name == "Bronze Sword");
			Assert.Empty(Find<UI_WeaponEditList>("UI_WeaponEditList(Clone)").SelectWeapons);
		}
	}

	public class SoulBoardTests : InnTest
	{
		public SoulBoardTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>
		/// Read again on every use, so each check sees the leader's card as the latest reply left
		/// it.
		/// </summary>
		static CardModel.Param Leader { get { return Player.CurrentDeck.HandLeaderUnit.Card; } }

		[Fact]
		public void ASkillIsLearnedForSoulAndTheNextOneWithoutItsMaterialsShowsTheDialog()
		{
			OpenSoulBoard();
			int soul = Player.status.soul;
			int hp = Leader.hp;

			// Learning SkillItem1 costs 100 soul and adds 50 hp. It also makes SkillItem2
			// learnable, but SkillItem2 lacks its materials, so it shows the not-yet dialog and
			// costs no soul.
			Do("click SkillItem1", "wait 5", "click Button Normal");
			AnswerDialog("Button Yes");
			Do("wait 150");

			Assert.Equal(soul - 100, Player.status.soul);
			Assert.Equal(hp + 50, Leader.hp);
			Assert.Equal("frm_soul_learned", Find<UISprite>("SkillItem1/m_SpriteFrame").spriteName);
			Assert.Equal("frm_soul_learnable", Find<UISprite>("SkillItem2/m_SpriteFrame").spriteName);

			Do("click SkillItem2", "wait 5", "click Button Normal", "wait 30");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_OPEN_NOT_YET), DialogText());
			Assert.Equal(soul - 100, Player.status.soul);
		}

		[Fact]
		public void ABattleCoreIsSetOnTheExBoardAndItsSkillIsLearnedForItsSoul()
		{
			OpenSoulBoard();
			int soul = Player.status.soul;
			int hp = Leader.hp;
			// Setting the listed core into SkillItem101's slot stores "401" in fSlot1. Learning
			// that skill then costs 50 soul, adds 30 hp and opens SkillItem102.
			Do("click Button ExBoard", "wait 30", "click SkillItem101", "wait 10", "click Button Change", "wait 10", "click UI_ExBoardListItem(Clone)");
			AnswerDialog("Button Yes");
			Assert.Equal("401", Leader.fSlot1);

			Do("click SkillItem101", "wait 10", "click Button Skill", "wait 30", "click SkillItem101", "wait 10", "click Button Normal");
			AnswerDialog("Button Yes");
			Do("wait 150");

			Assert.Equal(soul - 50, Player.status.soul);
			Assert.Equal(hp + 30, Leader.hp);
			Assert.Equal("frm_soul_learned", Find<UISprite>("SkillItem101/m_SpriteFrame").spriteName);
			Assert.Equal("frm_soul_learnable", Find<UISprite>("SkillItem102/m_SpriteFrame").spriteName);
		}

		[Fact]
		public void ACoreInTheSecondSlotLearnsThatSlotsSkillAndItsAddLeavesTheCardWithIt()
		{
			OpenSoulBoard();
			int def = Leader.def;
			// SkillItem111 belongs to the second slot, and its skill adds 15 def. Removing the
			// core sets fSlot2 to "0" and takes that def away again.
			Do("click Button ExBoard", "wait 30", "click SkillItem111", "wait 10", "click Button Change", "wait 10", "click UI_ExBoardListItem(Clone)");
			AnswerDialog("Button Yes");
			Do("click SkillItem111", "wait 10", "click Button Skill", "wait 30", "click SkillItem111", "wait 10", "click Button Normal");
			AnswerDialog("Button Yes");
			Do("wait 150");
			Assert.Equal(def + 15, Leader.def);

			Do("click SkillItem111", "wait 30", "click Button Remove", "wait 60");
			Assert.Equal("0", Leader.fSlot2);
			Assert.Equal(def, Leader.def);
		}

		[Fact]
		public void TheBoardsArrowsTurnItsPagesAndItsButtonsReachTheItemDialogTheExBoardsHelpAndThePouch()
		{
			OpenSoulBoard();
			// Left and Right switch the caption between the skill page and the status page.
			Do("click Button Left", "wait 30");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_MENU_SKILL), Find<UILabel>("UnitEnhanceTree(Clone)/m_Caption").text);
			Do("click Button Right", "wait 30");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_MENU_STATUS), Find<UILabel>("UnitEnhanceTree(Clone)/m_Caption").text);

			// the open-all item's button, gray: this character cannot use it
			Do("click Lv100 Gray/Button Lv100", "wait 10");
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_CONFIRM_LV100_ITEM_CANNOTUSE_CHARA), DialogText());
			AnswerDialog("Button OK");
			Do("click Button LimitBreak", "wait 10", "click LimitBreakView(Clone)/Button Cancel", "wait 10");
			Assert.Null(Commands.Find("LimitBreakView(Clone)"));

			Do("click Button ExBoard", "wait 30", "click Description Tap", "wait 10");
			Assert.StartsWith(GlobalDataManager.NotificationUrl_ExSoulBoardHelp, Find<WebViewObject>("UI_Notification(Clone)").LoadedUrls[0]);
			// Going back from the ExBoard returns to the status page, with the ExBoard button
			// available again.
			Do("click Button (btn_back) Notification", "wait 10", "click Button SoulBoard", "wait 30");
			Assert.NotNull(Commands.Find("UnitEnhanceTree(Clone)/Button ExBoard"));
			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.SOULBOARD_MENU_STATUS), Find<UILabel>("UnitEnhanceTree(Clone)/m_Caption").text);

			Do("click Button Item", "wait 10");
			// The pouch lists one row for each item the player holds at least one of.
			Assert.Equal(Player.stockItems.Count(i => i.num > 0), Commands.Find("UI_ItemList_v2(Clone)/List").transform.childCount);
		}

		[Fact]
		public void TheLeaderIsClassedUpOnceItsLimitBreaksAreDone()
		{
			OpenInn();
			int atk = Leader.atk;
			// Before any limit break, ClassUp opens no class-up screen and only shows a dialog,
			// and the level stays 0.
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button ClassUp", "wait 5");
			Assert.Null(Commands.Find("UI_ClassUp(Clone)"));
			Assert.Equal(0, Leader.advancedJobInfo.level);
			AnswerDialog("Button OK");

			Do("click UI_UnitMenu(Clone)/Button Enhance", "wait 30");
			Assert.Equal(2, Leader.exceedMaxCnt);
			// With exceedMaxCnt 2, two limit breaks are needed. They add 30 and then 40 atk, and
			// the first one marks the button with the rainbow icon.
			Do("click Button LimitBreak", "wait 5", "click Button OK", "wait 30");
			Assert.Equal(1, Leader.exceedCnt);
			Assert.Equal("icn_exceed_rainbow", Find<UISprite>("Button LimitBreak/Mark1").spriteName);
			Do("click Button LimitBreak", "wait 5", "click Button OK", "wait 30");
			Assert.Equal(2, Leader.exceedCnt);
			Assert.Equal(atk + 30 + 40, Leader.atk);

			// Now ClassUp works: the level becomes 1, 2 class-up items remain, and the class-up
			// screen closes by itself after a while.
			Do("click Button Back", "wait 10", "click UI_UnitMenu(Clone)/Button ClassUp", "wait 5");
			Assert.NotNull(Commands.Find("UI_ClassUp(Clone)"));
			Assert.Equal(1, Leader.advancedJobInfo.level);
			Assert.Equal(2, Player.advancedJobItem.GetData().num);
			Do("wait 60");
			Assert.Null(Commands.Find("UI_ClassUp(Clone)"));
		}
	}

	public class CostumeTests : InnTest
	{
		readonly ServerProcess m_Server;

		public CostumeTests(ServerFixture fixture) : base(fixture) { m_Server = fixture.Server; }

		[Fact]
		public void AClassedUpLeaderChangesCostumeFromThePartysUnitDetail()
		{
			OpenInn();
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button Enhance", "wait 30");
			// The leader is brought through both limit breaks and the class-up first, because only
			// then can the costume be changed.
			Do("click Button LimitBreak", "wait 5", "click Button OK", "wait 30", "click Button LimitBreak", "wait 5", "click Button OK", "wait 30");
			Do("click Button Back", "wait 10", "click UI_UnitMenu(Clone)/Button ClassUp", "wait 90");
			Do("click UI_UnitMenu(Clone)/Button DeckEdit", "wait 10", "click Button Detail", "wait 10", "click Button Costume", "wait 10");
			Do("click Style1", "wait 20", "click UI_ChangeCostumeMenu(Clone)/Button Close", "wait 10");

			var leader = Player.CurrentDeck.HandLeaderUnit.Card;
			Assert.Equal(1, leader.advancedJobInfo.styleLevel);
			// The unit detail must show the same card object as the deck, so the new style level
			// appears there without a reload.
			Assert.Same(leader, Find<UI_UnitDetail>("UI_UnitDetail_v3(Clone)").Unit.Card);
			Assert.Contains("\"styleLevel\":1", m_Server.State("cards"));
		}
	}

	/// <summary>A player whose leader has broken its limits and classed up, and wears the battle core, as the inn takes a player there.</summary>
	public sealed class ClassedUpServerFixture : SeedServerFixture
	{
		public ClassedUpServerFixture() : base(seed =>
		{
			// The first card gets its limit breaks and class-up levels at their maximum, and the
			// first fragment is put into its fSlot1.
			var leader = seed["cards"][0];
			leader["exceedCnt"] = leader["exceedMaxCnt"];
			leader["advancedJobInfo"]["level"] = leader["advancedJobInfo"]["maxLevel"];
			leader["fSlot1"] = seed["fragments"][0]["ufId"];
		}) { }
	}

	public class FullOpenTests : InnTest, IClassFixture<ClassedUpServerFixture>
	{
		public FullOpenTests(ServerFixture fixture, ClassedUpServerFixture classedUp) : base(fixture, classedUp) { }

		[Fact]
		public void AClassedUpLeadersFullOpenLearnsWhatTheBoardOffersForItsCrystals()
		{
			OpenSoulBoard();
			int crystal = Player.status.crystal;
			// Full open on the ExBoard is paid with crystals. It costs 5 and marks SkillItem101 as
			// learned.
			Do("click Button ExBoard", "wait 30", "click SkillItem101", "wait 10", "click Button Skill", "wait 30", "click Button FullOpen", "wait 10", "click Button Crystal");
			AnswerDialog("Button Yes");
			Do("wait 150");

			Assert.Equal(crystal - 5, Player.status.crystal);
			Assert.Equal("frm_soul_learned", Find<UISprite>("SkillItem101/m_SpriteFrame").spriteName);
		}
	}

	public class BrigadeTests : InnTest
	{
		public BrigadeTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheBrigadeStatusListsItsLimitsAndTheBuildingBonusesInForce()
		{
			SignInToArea();
			// The town is visited before the inn, and the brigade status is opened from the inn's
			// unit menu.
			Do("click Button (btn_bottom_simcity)", "wait 120", "click Button (btn_bottom_deck)", "wait 90");
			Do("click TopMenu/Button DeckEdit", "wait 5", "click UI_UnitMenu(Clone)/Button Brigade", "wait 10");

			Assert.Equal("100(+0)", Find<UILabel>("UI_BrigadeStatus(Clone)/deckMaxLabel").text);
			Assert.Equal("50", Find<UILabel>("UI_BrigadeStatus(Clone)/weaponWarehouseMaxLabel").text);
			// only the bonus that needs no building is in force in a town without buildings
			var bonuses = UnityEngine.Object.FindObjectsOfType<UI_BuildingBonusItem>();
			Assert.Single(bonuses);
			Assert.Equal("+5", Find<UILabel>("UI_BuildingBonusItem(Clone)/m_LabelHp").text);
			Assert.Equal("+3", Find<UILabel>("UI_BuildingBonusItem(Clone)/m_LabelAtk").text);
			Do("click Button Tribe", "wait 15");
			// The tribe buttons are sorted by text, so the order they are created in does not
			// matter.
			Assert.Equal(new[] { "Beast", "Dragon", "Elf", "Human" }, UnityEngine.Object.FindObjectsOfType<UI_CharatypeButton>().Select(b => b.text).OrderBy(t => t));

			Do("click Button Close", "wait 5");
			Assert.Null(Commands.Find("UI_BrigadeStatus(Clone)"));
		}
	}

	/// <summary>Starts the game and has the second card (the Mage) evolve from the town's evolution menu.</summary>
	public abstract class EvolutionTest : GameTest
	{
		protected EvolutionTest(ServerFixture fixture) : base(fixture) { }

		protected UnityEngine.MonoBehaviour EvolveTheMage()
		{
			SignInToArea();
			Do("click Button (btn_bottom_simcity)", "wait 120", "click Building2", "wait 30", "click 20.EvolveBoxButton", "wait 30");
			// Items[1] is the menu entry of the second card, and its button is clicked directly
			// through UICamera. The returned Acting component plays the evolution.
			var item = Find<TownEvolMenu>("TownEvolMenu").Items[1];
			UICamera.Click(item.transform.Find("Button Item").gameObject);
			Do("wait 120");
			return Find<UI_CharaEvolu>("UI_CharaEvolu(Clone)").Acting;
		}
	}

	public class EvolutionTests : EvolutionTest
	{
		public EvolutionTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ACharacterChosenInTheTownsEvolutionMenuEvolvesBesideTheLeaderAndATapReturnsToTown()
		{
			var acting = EvolveTheMage();
			Assert.Equal(OutGameManager.Scene.CharaEvolu, Singleton<OutGameManager>.I.GetCurrentScene());
			// A normal evolution animates the leader pc0001 beside the evolving pc0002. A short
			// tap anywhere ends it and returns to the town.
			Assert.Equal(new[] { "pc0001_evolu(Clone)", "pc0002_evolu(Clone)" }, acting.GetComponentsInChildren<UnityEngine.Animation>().Select(a => a.name));

			Gesture.ShortTap(UnityEngine.Vector2.zero);
			Do("wait 120");
			Assert.Equal(OutGameManager.Scene.Town, Singleton<OutGameManager>.I.GetCurrentScene());
			Assert.Null(Commands.Find("UI_CharaEvolu(Clone)"));
		}
	}

	/// <summary>The server stand-in for a player whose second card (the Mage) goes the solo way when it evolves.</summary>
	public sealed class SoloEvolutionServerFixture : SeedServerFixture
	{
		/// <summary>
		/// Only card 1's friendEvolDirection is changed, to SoloEvol.
		/// </summary>
		public SoloEvolutionServerFixture() : base(seed => seed["cards"][1]["friendEvolDirection"] = (int)CardModel.FriendEvolDirectionType.SoloEvol) { }
	}

	public class SoloEvolutionTests : EvolutionTest, IClassFixture<SoloEvolutionServerFixture>
	{
		public SoloEvolutionTests(ServerFixture fixture, SoloEvolutionServerFixture solo) : base(fixture)
		{
			// EvolutionTest has no constructor taking the seed fixture, so the host is set here.
			NetworkManager.APP_HOST = solo.Server.Url;
		}

		[Fact]
		public void ACharacterThatEvolvesTheSoloWayEvolvesAloneWithoutTheLeader()
		{
			var acting = EvolveTheMage();
			// The solo way uses the UI_CharaSoloEvolActing component and animates only pc0002.
			Assert.IsType<UI_CharaSoloEvolActing>(acting);
			Assert.Equal(new[] { "pc0002_evolu(Clone)" }, acting.GetComponentsInChildren<UnityEngine.Animation>().Select(a => a.name));
		}
	}
}
