/*
 * Describes unlocking a story talk. SendParam names the location, difficulty, talk and the money
 * currently held. result returns the user status along with a talk list in
 * MuseumStoryViewerTalkListModel.Item form.
 */
using System.Collections.Generic;

//--------------------------------------------
// ロケーションストーリ閲覧会話を解放させる為のモデル
//--------------------------------------------
public class MuseumStoryViewerTalkBuyStoryModel : BaseModel
{
    //	参照パス
    public const string path = "ajax/theater/buystory";

	public Param result = new Param();

	//	返り値
    [System.Serializable]
	public class Param
	{
        public int category;
        public int locationId;
        public int hard;
        public string name = string.Empty;
        public string bgImg = string.Empty;
        public UserStatusModel.Param userStatus = new UserStatusModel.Param();
        public List<MuseumStoryViewerTalkListModel.Item> questListDatas = new List<MuseumStoryViewerTalkListModel.Item>();

        public string GetImgPath()
        {
            // Routes bgImg through AreaModel, unlike
            // MuseumStoryViewerTalkListModel.Param.GetImgPath, which builds a Location path.
            return AreaModel.GetEventImageAssetPath( this.bgImg );
        }
	}
	//	送信パラメータ
	public class SendParam
	{
        public int category;
        public int locationId;
        public int hard;
        public int talkType;
        public int questId;
        public int nowMoney;
	}
}
