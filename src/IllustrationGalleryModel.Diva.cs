/// <summary>
/// Illustration list model for the Diva gallery. It adds scene fields such as asset, speaker, BGM,
/// background and message speed to the base list, and a request that carries a building id.
/// </summary>
public class DivaIllustrationGalleryModel : IllustrationGalleryModel
{
	public static string URL = "ajax/illust/list";


	public DivaIllustrationGalleryModel.Param result = new Param();


	public class SendParam
	{
		public int buildingId;
	}

	public class Param : IllustrationGalleryModel.ParamBase
	{
		public string asset;
		public string speaker;
		public string description;
		public string bgm;
		public string charaName;
		public string bgImg;
		public float msgSpeed;
	}
}
