/// <summary>
/// The room's owner asked to send a member out of the room.
/// </summary>
public class KickMemberViewEvent : ViewEventBase
{
	public int UserId { get; private set; }

	public KickMemberViewEvent(int userId)
	{
		UserId = userId;
	}
}
