namespace ServerDataDefine
{
	/// <summary>The battle core update call as the ex board screen names it.</summary>
	public class DeckUpdateExBoardModel : global::DeckUpdateExBoardModel
	{
	}
}
