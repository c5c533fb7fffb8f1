/*
 * Describes the story viewer top screen: result lists categories, each with a name and an icon
 * whose path GetImgPath builds.
 */
using System.Collections.Generic;

//--------------------------------------------
// ロケーションストーリ閲覧トップモデル
//--------------------------------------------
public class MuseumStoryViewerTopModel : BaseModel
{
    public enum Category
    {
        Special = 1,
        Character = 2,
        Fourstar = 3,
        Area = 4,

        /// <summary>
        /// Follows Area = 4, so MAX is 5: one more than the last category, rather than a count from
        /// zero.
        /// </summary>
        MAX,
    }

    //	参照パス
	public const string path = "ajax/theater/list";

	public Param result = new Param();

	//	返り値
	public class Param
	{
        public List<Item> categoryList = new List<Item>();
	}

	[System.Serializable]
	public class Item
    {
        public int category;
        public string categoryName = string.Empty;
        public string iconImg = string.Empty;

        public string GetImgPath()
        {
            return string.Format( "TexturesDL/Museum/StoryViewer/{0}.png",this.iconImg );
        }
	}
}
