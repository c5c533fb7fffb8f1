/// <summary>Reply to removing a follower.</summary>
public class FriendDeleteFollowModel : BaseModel
{
	public static string URL = "ajax/friend/deletefollower";
}
