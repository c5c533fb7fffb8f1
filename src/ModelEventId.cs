/// <summary>
/// Kinds of model events that a ViewManager passes to its views.
/// </summary>
public enum ModelEventId
{
	RefreshRoomInfo,
	CreateRoomStatus,
	RefreshQuestListView,
}
