/*
 * Describes the story viewer location list. path names the endpoint, SendParam carries category
 * and page, and result holds paging data with one Item per location; each Item gets its banner
 * path from AreaModel.
 */
using System.Collections.Generic;

//--------------------------------------------
// ロケーションストーリ閲覧イベントリストモデル
//--------------------------------------------
public class MuseumStoryViewerEventListModel : BaseModel
{
    public enum StatusType
    {
        New = 0,
        NotComplete,
        Completed,

        /// <summary>
        /// One past Completed, so MAX equals the number of status values, 3.
        /// </summary>
        MAX,
    }

    //	参照パス
    public const string path = "ajax/theater/locationlist";

    public Param result = new Param();

	//	返り値
    [System.Serializable]
	public class Param
	{
        public int category;
        public int page;
        public int pageNumMax;

        public List<Item> locationListData = new List<Item>();
	}

    [System.Serializable]
    public class Item
    {
        public int locationId;
        /// <summary>
        /// Defaults to -1 rather than 0 when no value is assigned.
        /// </summary>
        public int hard = -1;
        public string name = string.Empty;
        public string description = string.Empty;
        public string bannerImg = string.Empty;
        public int status;
        public string difficultyName;
        public string GetImgPath()
        {
            return AreaModel.GetEventImageAssetPath( bannerImg );
        }
    }

	//	送信パラメータ
	public class SendParam
	{
        public int category;
        public int page;
    }
}
