/// <summary>
/// A puzzle switch: stepping on the switches in the order their symbols give solves the puzzle.
/// </summary>
public class PuzzleSwitchBase : StageObject
{
	public enum SymbolType
	{
		None = 0,
		Circle,
		Triangle,
		Square,
		Cross
	}

	public SymbolType symbolType;
}
