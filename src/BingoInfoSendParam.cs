/// <summary>
/// Request parameter holding a single bingo id.
/// </summary>
public class BingoInfoSendParam
{
	public int bingoId;
}
