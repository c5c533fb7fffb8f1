/// <summary>Request body for marking a mission talk read: abType 0 the talk before, 1 the talk after.</summary>
public class TownMissionTalkReadSendParam
{
	public string id = string.Empty;
	public int abType;
	public int areaId;
}
