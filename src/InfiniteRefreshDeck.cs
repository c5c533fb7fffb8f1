/*
 * Models the dungeon deck refresh: the request sends qid and hard, and the response returns decks
 * and cards; result stays null until it is assigned.
 */
using System.Collections.Generic;

public class InfiniteRefreshDeck : BaseModel
{
	public static string URL = "ajax/dungeon/refreshdeck";

	public InfiniteRefreshDeck.Param result;

	public class Param
	{
		public List <DeckModel.Param> decks = new List <DeckModel.Param>();
		public List <CardModel.Param> cards = new List <CardModel.Param>();
	}

	public class PostParameter
	{
		public int qid;
		public int hard;
	}
}
