/// <summary>Request body of a present box page: page number, shown kinds (FilterTypesToString) and sort order.</summary>
public class PresentListSendParam
{
	public int page;
	public string filters = string.Empty;
	public int sortOrder;
}
