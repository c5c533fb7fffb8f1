/// <summary> 次のブロック開放可能かどうか リクエスト用 </summary>
public class GoNextBlockSendParam
{
	public int hard;
	/// <summary>
	/// Defaults to 1 when not set.
	/// </summary>
	public int qid = 1;
}
