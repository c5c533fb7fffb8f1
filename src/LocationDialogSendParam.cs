/// <summary>Request body of a location's dialog: the location and the difficulty.</summary>
public class LocationDialogSendParam
{
	public int locationId;
	public int hard;
}
