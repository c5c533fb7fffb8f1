/*
 * Card change response: the updated deck list, which stays null until assigned, and the changed
 * card, which starts as an empty instance.
 */
using System;
using System.Collections.Generic;

public class DeckCardChangeModel : BaseModel
{
	public static string URL = "ajax/deck/change-card";
	public DeckCardChangeModel.Param result = new DeckCardChangeModel.Param();

	[Serializable]
	public class Param
	{
		public List<DeckModel.Param> decks;
		public CardModel.Param       card = new CardModel.Param();
	}
}
