using System.Collections.Generic;

/// <summary>
/// Reply to selling units: the money received and the player's cards, decks and status after the
/// sale.
/// </summary>
public class CardSellModel : BaseModel
{
	public static string URL = "ajax/deck/sellcard";

	public Param result = new Param();

	public class Param
	{
		public int money;
		public List<CardModel.Param> cards;
		public List<DeckModel.Param> decks;
		public UserStatusModel.Param userStatus;
	}
}
