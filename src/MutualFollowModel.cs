/// <summary>
/// Pairs a mutual follow request, a target code plus a dryRun value, with the returned target user
/// id and name.
/// </summary>
public class MutualFollowModel : BaseModel
{
    public class Request
    {
        public static string path = "/ajax/friend/mutualfollow";
        public string targetCode;
        public int dryRun;
    }
    public Param result = new Param();
    public class Param
    {
        public int targetUserId;
        public string targetUserName;
    }
}
