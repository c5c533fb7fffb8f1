/// <summary>
/// Request parameter holding a single bingo id, shaped like BingoInfoSendParam.
/// </summary>
public class BingoResultSendParam
{
	public int bingoId;
}
