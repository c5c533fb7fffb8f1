/// <summary>Request body of the friend top screen (no fields).</summary>
public class FriendTopSendParam
{
}
