/// <summary>Reply to unfollowing a player.</summary>
public class FriendUnfollowModel : BaseModel
{
	public static string URL = "ajax/friend/unfollow";
}
