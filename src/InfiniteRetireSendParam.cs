/// <summary>
/// Request body with two integer fields, dn and cancel, the same shape as the complete request.
/// </summary>
public class InfiniteRetireSendParam
{
	public int dn;

	public int cancel;
}
