/// <summary>The log of how long players spend on each kind of screen.</summary>
public class TimeMeasurementLogModel : BaseModel
{
	public static string URL = "ajax/log/timemeasurement";

	public enum TypeId
	{
		Register = 1,
		QuestTop,
		Town,
		Party,
		CoopPortal,
		CoopQuest,
		Gacha,
		SingleQuest,
		EventList,
		EventQuest,
	}
}
