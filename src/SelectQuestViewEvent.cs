/// <summary>
/// The player picked a quest in the portal's quest list.
/// </summary>
public class SelectQuestViewEvent : ViewEventBase
{
	public int QuestId { get; private set; }

	public SelectQuestViewEvent(int questId)
	{
		QuestId = questId;
	}
}
