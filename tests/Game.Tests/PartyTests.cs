using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
	/// <summary>Starts the game and reaches the area as a new player (or a named one), then the inn.</summary>
	public abstract class InnTest : GameTest
	{
		protected InnTest(ServerFixture fixture) : base(fixture) { }

		protected static PlayerModel.Param Player { get { return Singleton<GlobalDataManager>.I.m_Player; } }

		protected void StartInArea()
		{
			Game.Start();
			Do("click Button (btn_start)", "wait 60");
			if (Commands.Find("Input Name") != null)
			{
				Do("type Input Name Hero", "click Toggle Agreement", "click Toggle PrivacyPolicy(Clone)", "click Sprite BG/Button OK");
			}
			Do("wait 120");
		}

		protected void OpenInn()
		{
			StartInArea();
			Do("click Button (btn_bottom_deck)", "wait 90");
		}

		protected string DialogText()
		{
			var label = Find<UILabel>("UI_Dialog(Clone)/Anchor/Label Body");
			return label == null ? null : label.text;
		}

		protected void AnswerDialog(string button)
		{
			Do("wait 30", "click UI_Dialog(Clone)/Anchor/" + button, "wait 30");
		}
	}

	public class DeckEditTests : InnTest
	{
		public DeckEditTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ThePartyMenuSwapsABattleMemberForAUnitFromTheStock()
		{
			OpenInn();
			Do("click Button (DeckEdit) InnTop", "wait 5", "click Button DeckEdit", "wait 10");
			var list = Find<UI_UnitEditList>("UI_UnitEditList(Clone)");
			Assert.Equal(new[] { "Swordsman", "Mage", "Lancer", "Archer" }, list.SelectUnits.Select(u => u.Name));

			Do("click UI_UnitListItem1", "click UI_UnitListItem4", "click Button OK", "wait 10");

			Assert.NotNull(Commands.Find("UI_UnitMenu(Clone)"));
			Assert.Equal(new[] { "Swordsman", "Fighter", "Lancer", "Archer" }, Player.CurrentDeck.HandUnits.Select(u => u.Name));
		}
	}

	public class UnitSaleTests : InnTest
	{
		public UnitSaleTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void AUnitOutsideTheBattleMembersIsSoldForMoney()
		{
			OpenInn();
			int money = Player.status.money;
			Do("click Button (DeckEdit) InnTop", "wait 5", "click Button Sell", "wait 10");
			Do("click UI_UnitListItem5", "click Button OK");
			Assert.Equal("Squire", DialogText());
			AnswerDialog("Button Yes");

			Assert.DoesNotContain(Player.stockCards, c => c.name == "Squire");
			Assert.Equal(money + 100 * 1 * 2, Player.status.money);
			Assert.NotNull(Commands.Find("UI_UnitMenu(Clone)"));
		}

		[Fact]
		public void ABattleMemberIsNotSold()
		{
			OpenInn();
			Do("click Button (DeckEdit) InnTop", "wait 5", "click Button Sell", "wait 10");
			Do("click UI_UnitListItem0", "click Button OK");

			Assert.Equal(Singleton<MessageManager>.I.GetMessage(Message.Common_msg.WEAPON_SELL_WARN_FAVARITE), DialogText());
			Assert.Contains(Player.stockCards, c => c.name == "Swordsman");
		}
	}

	public class WeaponCustomTests : InnTest
	{
		public WeaponCustomTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void ALockedSkillSlotKeepsItsSkillWhenMaterialsAreCombinedIn()
		{
			OpenInn();
			Do("click Button (Weapon) InnTop", "wait 5", "click Button (Custom) WeaponTop", "wait 10");
			Do("click UI_WeaponListItem4", "click Button OK", "wait 5");
			var list = Find<UI_WeaponEditList>("UI_WeaponEditList(Clone)");
			Assert.Equal(UI_WeaponEditList.MODE.CUSTOM_MATERIAL, list.Mode);

			Do("click Button Lock1", "wait 10");
			Assert.True(Commands.Find("UI_WeaponEditList(Clone)/Lock1") != null);
			Do("click UI_WeaponListItem5", "click UI_WeaponListItem6", "click Button OK", "wait 10");

			var blade = Player.stockWeapons.Single(w => w.name == "Knight Blade");
			Assert.Equal(new[] { "Edge", "Fury", "Crush" }, blade.Combine.skillNames);
			Assert.Equal(12, blade.level);
			Assert.DoesNotContain(Player.stockWeapons, w => w.name == "Old Sword" || w.name == "Rusty Axe");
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
			Do("click Button (Weapon) InnTop", "wait 5", "click Button (Evolve) WeaponTop", "wait 10");

			Do("click UI_WeaponListItem4", "click Button OK", "wait 10");
			var blade = Player.stockWeapons.Single(w => w.name == "Knight Blade");
			Assert.Equal(1, blade.evolStep);
			Assert.Equal(220, blade.atk);
			Assert.Equal(money - 1000, Player.status.money);

			Do("click UI_WeaponListItem4", "click Button OK", "wait 10", "click UI_WeaponListItem4", "click Button OK", "wait 10");
			Assert.Equal(2, Player.stockWeapons.Single(w => w.name == "Knight Blade").evolStep);
			Assert.Equal(money - 2000, Player.status.money);
		}
	}

	public class WarehouseTests : InnTest
	{
		public WarehouseTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void WeaponsAndAccessoriesGoIntoTheWarehouseAndComeBack()
		{
			OpenInn();
			Do("click Button (Weapon) InnTop", "wait 5", "click Button (Storage) WeaponTop", "wait 10", "click Warehouse1", "wait 10");
			Do("click UI_WeaponListItem4", "click Button OK", "wait 10");
			Assert.DoesNotContain(Player.stockWeapons, w => w.name == "Knight Blade");
			Do("click Button StorageTab");
			var weapons = Find<UI_WeaponEditList>("UI_WeaponEditList(Clone)");
			Assert.Equal(new[] { "Stored Spear", "Knight Blade" }, weapons.StorageWeapons.Select(w => w.name));
			Do("click UI_WeaponListItem0", "click Button OK", "wait 10");
			Assert.Contains(Player.stockWeapons, w => w.name == "Stored Spear");

			Do("click Button Back", "click Accessory1", "wait 10", "click UI_AccessoryListItem1", "click Button OK", "wait 10");
			Assert.Equal(new[] { "Ring of Vigor" }, Player.stockAccessories.Select(a => a.name));
			Do("click Button StorageTab", "click UI_AccessoryListItem0", "click Button OK", "wait 10");
			var accessories = Find<UI_AccessoryStorageList>("UI_AccessoryStorageList(Clone)");
			Assert.Equal(new[] { "Amulet" }, accessories.StorageAccessories.Select(a => a.name));
			Assert.Equal(new[] { "Ring of Vigor", "Stored Charm" }, Player.stockAccessories.Select(a => a.name));
		}

		[Fact]
		public void AnEquippedWeaponStaysOutOfTheWarehouse()
		{
			OpenInn();
			Do("click Button (Weapon) InnTop", "wait 5", "click Button (Storage) WeaponTop", "wait 10", "click Warehouse1", "wait 10");
			Do("click UI_WeaponListItem0", "click Button OK", "wait 10");

			Assert.Contains(Player.stockWeapons, w => w.name == "Bronze Sword");
			Assert.Empty(Find<UI_WeaponEditList>("UI_WeaponEditList(Clone)").SelectWeapons);
		}
	}

	public class SoulBoardTests : InnTest
	{
		public SoulBoardTests(ServerFixture fixture) : base(fixture) { }

		static CardModel.Param Leader { get { return Player.CurrentDeck.HandLeaderUnit.Card; } }

		void OpenSoulBoard()
		{
			OpenInn();
			Do("click Button (DeckEdit) InnTop", "wait 5", "click Button Enhance", "wait 30");
		}

		[Fact]
		public void ASkillIsLearnedForSoulAndTheNextOneWithoutItsMaterialsShowsTheDialog()
		{
			OpenSoulBoard();
			int soul = Player.status.soul;
			int hp = Leader.hp;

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
		public void TheLeaderIsClassedUpOnceItsLimitBreaksAreDone()
		{
			OpenInn();
			int atk = Leader.atk;
			Do("click Button (DeckEdit) InnTop", "wait 5", "click Button ClassUp", "wait 5");
			Assert.Null(Commands.Find("UI_ClassUp(Clone)"));
			Assert.Equal(0, Leader.advancedJobInfo.level);
			AnswerDialog("Button OK");

			Do("click Button Enhance", "wait 30");
			Do("click Button LimitBreak", "wait 5", "click Button OK", "wait 30");
			Assert.Equal(1, Leader.exceedCnt);
			Assert.Equal("icn_exceed_rainbow", Find<UISprite>("Button LimitBreak/Mark1").spriteName);
			Do("click Button LimitBreak", "wait 5", "click Button OK", "wait 30");
			Assert.Equal(2, Leader.exceedCnt);
			Assert.Equal(atk + 30 + 40, Leader.atk);

			Do("click Button Back", "wait 10", "click Button ClassUp", "wait 5");
			Assert.NotNull(Commands.Find("UI_ClassUp(Clone)"));
			Assert.Equal(1, Leader.advancedJobInfo.level);
			Assert.Equal(2, Player.advancedJobItem.GetData().num);
			Do("wait 60");
			Assert.Null(Commands.Find("UI_ClassUp(Clone)"));
		}
	}

	public class BrigadeTests : InnTest
	{
		public BrigadeTests(ServerFixture fixture) : base(fixture) { }

		[Fact]
		public void TheBrigadeStatusListsItsLimitsAndTheBuildingBonusesInForce()
		{
			StartInArea();
			Do("click Button (btn_bottom_simcity)", "wait 120", "click Button (btn_bottom_deck)", "wait 90");
			Do("click Button (DeckEdit) InnTop", "wait 5", "click Button Brigade", "wait 10");

			Assert.Equal("100(+0)", Find<UILabel>("UI_BrigadeStatus(Clone)/deckMaxLabel").text);
			Assert.Equal("50", Find<UILabel>("UI_BrigadeStatus(Clone)/weaponWarehouseMaxLabel").text);
			// only the bonus that needs no building is in force in a town without buildings
			var bonuses = UnityEngine.Object.FindObjectsOfType<UI_BuildingBonusItem>();
			Assert.Single(bonuses);
			Assert.Equal("+5", Find<UILabel>("UI_BuildingBonusItem(Clone)/m_LabelHp").text);
			Assert.Equal("+3", Find<UILabel>("UI_BuildingBonusItem(Clone)/m_LabelAtk").text);
			Do("click Button Tribe", "wait 15");
			Assert.Equal(new[] { "Beast", "Dragon", "Elf", "Human" }, UnityEngine.Object.FindObjectsOfType<UI_CharatypeButton>().Select(b => b.text).OrderBy(t => t));

			Do("click Button Close", "wait 5");
			Assert.Null(Commands.Find("UI_BrigadeStatus(Clone)"));
		}
	}
}
