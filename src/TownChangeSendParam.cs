/// <summary>Request body for changing the look of a placed building.</summary>
public class TownChangeSendParam
{
	public int ubId;
	public int modelChangeNo;
}
