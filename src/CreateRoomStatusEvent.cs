using App.Network;

/// <summary>
/// Progress of creating or joining a room: Started, then Succeeded or Failed with the server's
/// Error.
/// </summary>
public class CreateRoomStatusEvent : ModelEventBase
{
	public enum StatusType
	{
		Started,
		Succeeded,
		Failed,
	}

	public StatusType Status { get; private set; }
	public Error Error { get; private set; }

	public CreateRoomStatusEvent(StatusType status, Error error)
	{
		Status = status;
		Error = error;
	}

	public override ModelEventId GetEventId()
	{
		return ModelEventId.CreateRoomStatus;
	}
}
