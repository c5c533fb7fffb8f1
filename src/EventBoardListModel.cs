using System;
using System.Collections.Generic;

/// <summary>The boards of an event board quest: each board's tickets and whether it is cleared.</summary>
public class EventBoardListModel : BaseModel
{
	public static string URL = "ajax/event/boardlist";

	public Param result = new Param();

	[Serializable]
	public class Board
	{
		public int boardId;
		public string name = string.Empty;
		public int ticket;
		public bool isCleared;
	}

	[Serializable]
	public class Param
	{
		public int locationId;
		public List<Board> boards = new List<Board>();
	}
}
