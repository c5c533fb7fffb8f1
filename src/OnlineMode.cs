/// <summary>
/// Who may find the room: nobody but those with the code, the owner's followers, or anyone by
/// random matching.
/// </summary>
public enum OnlineMode
{
	None = 0,
	Follower,
	Random,
}
