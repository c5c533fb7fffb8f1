/// <summary>
/// Registers the device's signed-in account with the server (the player is made on the first sign-in)
/// and answers with the player's data; the session token comes with the reply.
/// </summary>
public class RegistAuthGameCenterModel : BaseModel
{
	public class Param : DeckAllListModel.Param
	{
		public UserInfoModel.Param userInfo = new UserInfoModel.Param();
		public UserStatusModel.Param userStatus = new UserStatusModel.Param();
		public TutorialPresentModel.Param tutorialPresent = new TutorialPresentModel.Param();
	}

	public static string URL = "ajax/user/regist-auth";

	public Param result = new Param();
}
