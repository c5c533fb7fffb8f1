/// <summary>
/// The player chose how to join a room.
/// </summary>
public class SelectJoinModeViewEvent : ViewEventBase
{
	public PortalModel.JoinMode Mode { get; private set; }

	public SelectJoinModeViewEvent(PortalModel.JoinMode mode)
	{
		Mode = mode;
	}
}
