/// <summary>Reply to registering the birthday: the user info after it.</summary>
public class UserBirthdayModel : BaseModel
{
	public static string URL = "ajax/user/birthday";

	public UserInfoModel.Param result = new UserInfoModel.Param();
}
