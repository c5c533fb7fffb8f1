/*
 * Describes the talk list for one location and difficulty. SendParam selects category, location
 * and hard. result returns the location's name, sale money, talks with their status, rewards and
 * an open flag. Param.GetImgPath turns bgImg into a Location image path.
 */
using System.Collections.Generic;

//--------------------------------------------
// ロケーションストーリ閲覧会話リストモデル
//--------------------------------------------
public class MuseumStoryViewerTalkListModel : BaseModel
{
    public enum StatusType
    {
        Lock = 0,
        UnLock_Can,
        UnLocked,
        Readed,

        /// <summary>
        /// Set to 4, one past Readed, so it counts the four status values Lock, UnLock_Can,
        /// UnLocked and Readed.
        /// </summary>
        MAX,
    }

    //	参照パス
    public const string path = "ajax/theater/questlist";

    public Param result = new Param();

	//	返り値
    [System.Serializable]
	public class Param
	{
        public int category;
        public int locationId;
        public int hard;
        public string name = string.Empty;
        public int saleMoney;
        public int presentNum;
        public string bgImg = string.Empty;
        /// <summary>
        /// Starts at 1 rather than 0 when no value is assigned.
        /// </summary>
        public int msgtype = 1;
        public string message = string.Empty;

        public List<Item> questListDatas = new List<Item>();
        public List<Reward> retRewards = new List<Reward>();

        public bool isLocationOpen;

        public string GetImgPath()
        {
            // For example, bgImg "loc01" gives "Location/loc01.png".
            return string.Format( "Location/{0}.png",this.bgImg );
        }
	}

    [System.Serializable]
    public class Item
    {
        public int questId;
        public int talkType;
        public int status;

        public string talkEventNameTitle = string.Empty;
        public string talkEventName = string.Empty;
    }

    [System.Serializable]
    public class Reward
    {
        public int rewardType;
        public int rewardId;
        public int rewardNum;
    }

	//	送信パラメータ
	public class SendParam
	{
        public int category;            //< 分類
        public int locationId;          //ロケーションID
        public int hard;                //難易度
    }
}
