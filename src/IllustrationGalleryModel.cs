/// <summary>
/// Base for gallery models: an illustration list, empty by default, where each entry has a title,
/// illustrator, character name and image.
/// </summary>
public class IllustrationGalleryModel : BaseModel
{
	public class ParamBase
	{
		public Illust[] illustList = new Illust[] { };
	}
	public class Illust
	{
		public string title;
		public string illustrator;
		public string charaName;
		public string img;
	}
}
