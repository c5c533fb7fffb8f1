/// <summary>
/// The quest list of a difficulty changed; the quest selector redraws from Difficult.
/// </summary>
public class RefreshQuestListViewEvent : ModelEventBase
{
	public DifficultModel Difficult { get; private set; }

	public RefreshQuestListViewEvent(DifficultModel difficult)
	{
		Difficult = difficult;
	}

	public override ModelEventId GetEventId()
	{
		return ModelEventId.RefreshQuestListView;
	}
}
