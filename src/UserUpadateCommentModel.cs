/// <summary>
/// Response of the comment update; its result reuses the user-info fields unchanged.
/// </summary>
public class UserUpadateCommentModel : BaseModel
{
	public class Param : UserInfoModel.Param
	{
	}

	public static string URL = "ajax/user/updatecomment";

	public Param result = new Param();
}
