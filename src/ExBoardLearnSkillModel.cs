using System.Collections.Generic;

/// <summary>
/// Reply to learning skills of a board set on a unit: the board after learning, the unit's card,
/// the player's status and the items left.
/// </summary>
public class ExBoardLearnSkillModel : BaseModel
{
	public static string URL = "ajax/exboard/learnskill";

	public Param result = new Param();

	public class Param
	{
		public ExBoardTreeListModel.Board board;
		public CardModel.Param card;
		public UserStatusModel.Param userStatus;
		public List<ItemModel.Param> items;
	}
}
