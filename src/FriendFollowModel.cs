/// <summary>Reply to following a player.</summary>
public class FriendFollowModel : BaseModel
{
	public static string URL = "ajax/friend/follow";
}
