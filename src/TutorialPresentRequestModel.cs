// 街受け取り　2015/01/13
public class TutorialPresentRequestModel : BaseModel {

	public static string URL = "ajax/korea/tutorial-present";
	/// <summary>
	/// Param declares no fields, so result holds nothing from the response.
	/// </summary>
	public Param result = new Param();

	[System.Serializable]
	public class Param {
		public Param() {
		}
	}
}
