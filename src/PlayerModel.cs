/*
 * Holds the signed-in player's state as the server sends it from URL, kept in result. RefreshDecks
 * ties each deck unit to the owned card, weapon, accessories and battle cores that its ids name.
 * SetStockCards and SetDecks replace a list and then relink. Code that swaps stockWeapons,
 * stockAccessories or stockFragments directly must call RefreshDecks itself, or units keep objects
 * from the old lists. CurrentDeck picks the chosen deck and falls back when the choice is out of
 * range.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Everything the server keeps for the signed-in player: profile, status, the cards, weapons,
/// accessories, battle cores and items owned, and the decks built from them.
/// </summary>
public class PlayerModel : BaseModel
{
	public static string URL = "ajax/user/player";

	/// <summary>
	/// result starts as an empty Param, so its members are not null before any data is put in it.
	/// </summary>
	public Param result = new Param();

	[Serializable]
	public class ABTest
	{
		public int stopMovie;
	}

	[Serializable]
	public class Param
	{
		public UserInfoModel.Param info = new UserInfoModel.Param();
		public UserStatusModel.Param status = new UserStatusModel.Param();
		public UserStatusModel.AddParameter addParameter = new UserStatusModel.AddParameter();
		public List<CardModel.Param> stockCards = new List<CardModel.Param>();
		public List<WeaponModel.Param> stockWeapons = new List<WeaponModel.Param>();
		public List<AccessoryModel.Param> stockAccessories = new List<AccessoryModel.Param>();
		public List<ExBoardModel.Param> stockFragments = new List<ExBoardModel.Param>();
		public List<ItemModel.Param> stockItems = new List<ItemModel.Param>();
		public AdvancedJobItemModel.Param advancedJobItem = new AdvancedJobItemModel.Param();
		public List<DeckModel.Param> decks = new List<DeckModel.Param>();
		public TutorialPresentModel.Param tutorialPresent = new TutorialPresentModel.Param();
		public ABTest abTest = new ABTest();
		public List<int> appearanceListKr = new List<int>();
		public List<int> cannotEditApperanceListKr = new List<int>();
		public bool weaponSkillOpen;

		public bool IsEnableWeaponSkill
		{
			get { return weaponSkillOpen; }
		}

		/// <summary>The deck the player has chosen (status.deckNo), or the first.</summary>
		public DeckModel.Param CurrentDeck
		{
			get
			{
				// With no decks, a new empty deck is built on every call and stored nowhere, so
				// changes made to it are lost.
				if (decks.Count == 0)
				{
					return new DeckModel.Param();
				}
				int no = status.deckNo;
				// An out-of-range choice falls back to the first deck. For example, deckNo 3 with
				// 2 decks, or deckNo -1, both give decks[0].
				return no >= 0 && no < decks.Count ? decks[no] : decks[0];
			}
		}

		/// <summary>Item id of the ticket that shortens a building's construction.</summary>
		public const int BUILD_TIME_SHORTEN_TICKET_ID = TownManager.BUILD_TIME_SHORTEN_TICKET_ID;

		public bool HasBuildTimeShortenTicket()
		{
			// Find gives the first stack with that id or null. A stack with num 0 counts as having
			// no ticket.
			ItemModel.Param item = stockItems.Find(i => i.iId == BUILD_TIME_SHORTEN_TICKET_ID);
			return item != null && item.num > 0;
		}

		public void SetStockCards(List<CardModel.Param> cards)
		{
			// A null list becomes empty so that Find in RefreshDecks does not fail. The relink
			// then drops links to cards from the old list.
			stockCards = cards ?? new List<CardModel.Param>();
			RefreshDecks();
		}

		public void SetDecks(List<DeckModel.Param> newDecks)
		{
			decks = newDecks ?? new List<DeckModel.Param>();
			RefreshDecks();
		}

		public void SetAdvancedJobItem(AdvancedJobItemModel.Param item)
		{
			// A null argument is ignored and the previous value is kept.
			if (item != null)
			{
				advancedJobItem = item;
			}
		}

		/// <summary>Links every deck unit to the owned card, weapon, accessories and battle cores its ids name.</summary>
		public void RefreshDecks()
		{
			foreach (DeckModel.Param deck in decks)
			{
				foreach (UnitModel.Param unit in deck.units)
				{
					// Card is null when no owned card has the unit's ucId.
					unit.Card = stockCards.Find(c => c.ucId == unit.ucId);
					unit.Weapon = stockWeapons.Find(w => w.uwId == unit.uwId);
					// With no owned weapon, a unit that has a card gets the default weapon of the
					// card's weapon type. A unit without a card keeps a null weapon.
					if (unit.Weapon == null && unit.Card != null)
					{
						unit.Weapon = WeaponModel.GetDefaultWeapon(unit.Card.WeaponType);
					}
					// FindAll keeps stock order rather than uaIds order. Ids that are not owned
					// are dropped.
					unit.Accessories = stockAccessories.FindAll(a => unit.uaIds.Contains(a.uaId));
					// A fresh board on every refresh clears slots set by an earlier refresh.
					// Without a card, the board is left as newly built.
					unit.ExBoard = new UnitExBoardModel();
					if (unit.Card != null)
					{
						for (int i = 0; i < UnitExBoardModel.SlotNum; i++)
						{
							// The slot's id is turned into a string because ufId is compared as a
							// string. A slot with no match gets null.
							string ufId = unit.Card.GetEquipExBoardId(i).ToString();
							unit.ExBoard.SetExBoard(i, stockFragments.Find(f => f.ufId == ufId));
						}
					}
				}
			}
		}
	}
}
