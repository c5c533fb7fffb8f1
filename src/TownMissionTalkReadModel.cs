/// <summary>Reply to marking a mission talk read.</summary>
public class TownMissionTalkReadModel : BaseModel
{
	public static string URL = "ajax/town/missiontalkread";
}
