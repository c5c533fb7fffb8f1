using System;
using System.Collections.Generic;

/// <summary>Reply to changing a card's battle cores: the cards, cores, items and board after it.</summary>
public class DeckUpdateExBoardModel : BaseModel
{
	public static string URL = "ajax/deck/updatefragment";

	public Param result = new Param();

	[Serializable]
	public class Param
	{
		public List<CardModel.Param> afterCards = new List<CardModel.Param>();
		public List<ItemModel.Param> afterItems = new List<ItemModel.Param>();
		public List<ExBoardModel.Param> fragments = new List<ExBoardModel.Param>();
		public ExBoardTreeListModel.Board board = new ExBoardTreeListModel.Board();
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
	}
}
