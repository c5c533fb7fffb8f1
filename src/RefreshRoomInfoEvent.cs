/// <summary>
/// The room's data changed; views redraw from Room.
/// </summary>
public class RefreshRoomInfoEvent : ModelEventBase
{
	public RoomModel Room { get; private set; }

	public RefreshRoomInfoEvent(RoomModel room)
	{
		Room = room;
	}

	public override ModelEventId GetEventId()
	{
		return ModelEventId.RefreshRoomInfo;
	}
}
