/// <summary>
/// Request body with two integer fields, dn and cancel.
/// </summary>
public class InfiniteQuestCompleteSendParam
{
	public int dn;

	public int cancel;
}
