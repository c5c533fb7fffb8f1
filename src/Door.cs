/// <summary>
/// A door on a stage map. The map lays each door out open or closed; the quest's generated data
/// (QuestGenerateModel.Stage.Door, matched by doorId) says what opens it.
/// </summary>
public class Door
{
	[System.Serializable]
	public class SaveData
	{
		public int doorId;
		public bool isDefaultOpen;
	}
}
