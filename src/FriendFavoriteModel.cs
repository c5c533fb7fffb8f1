/// <summary>Reply to marking friends as favourite.</summary>
public class FriendFavoriteModel : BaseModel
{
	public static string URL = "ajax/friend/favorite";
}
