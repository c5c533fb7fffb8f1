/// <summary>
/// Response of the name update: the deck list fields plus user info and a tutorial present result,
/// both created up front.
/// </summary>
public class UserUpdateNameModel : BaseModel
{
	public class Param : DeckAllListModel.Param
	{
		public UserInfoModel.Param userInfo = new UserInfoModel.Param();

		public TutorialPresentModel.Param tutorialPresent = new TutorialPresentModel.Param();
	}

	public static string URL = "ajax/user/updatename";

	public Param result = new Param();
}
