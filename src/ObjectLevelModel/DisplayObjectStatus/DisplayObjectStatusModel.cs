/*
 * Defines the request and result for the object level status display. SendParam carries event,
 * status type, difficulty and location, and keeps the endpoint as a static URL on the request
 * class. ReceiveParam.result holds per-level status values, enhancement recipes with their source
 * items, supplementary popup text, a list of building levels and a location dialog.
 */
using System.Collections.Generic;

namespace ObjectLevelModel.DisplayObjectStatus
{
    /// <summary>
    /// 送信パラメータ
    /// </summary>
    public class SendParam
    {
        public enum StatusType
        {
            None = 0,
            ObjectHpUp = 1,         //オブジェクトのHpが回復する
            ObjectAtkUp = 2,        //オブジェクトの攻撃力が上がる
            ObjectAdd = 3,          //オブジェクトが追加される
            /// <summary>
            /// One past ObjectAdd, so Max is 4 and marks the end of the range rather than a status.
            /// </summary>
            Max,
        }

        public static string URL = "ajax/object-level/displayobjectstatus";

        public int eventId;
        /// <summary>
        /// Stored as an int, and the constructor takes the int directly, so callers cast StatusType
        /// values themselves.
        /// </summary>
        public int statusType;
        public int hard;
        public int locationId;

        /// <summary>
        /// The parameterless constructor leaves all four fields at 0.
        /// </summary>
        public SendParam() { }

        public SendParam(int eventId, int statusType, int hard, int locationId)
        {
            this.eventId = eventId;
            this.statusType = statusType;
            this.hard = hard;
            this.locationId = locationId;
        }
    }

    /// <summary>
    /// 受取パラメータ
    /// </summary>
    public class ReceiveParam : BaseModel
    {
        /// <summary>
        /// Not initialized, so result stays null until data is assigned, unlike the Param members,
        /// which start as empty lists and objects.
        /// </summary>
        public Param result;

        [System.Serializable]
        public class Param
        {
            public int maxValue;                            //施設強化素材表示タイプ
            public List<StageObjectStatusList> stageObjectStatusList = new List<StageObjectStatusList>();
            public List<EnhanceRecipe> shopTradeSourceList = new List<EnhanceRecipe>();
            public Supplement supplement = new Supplement();
            public List<int> nextChangeBuildingLvList = new List<int>();

            public int userEventStatusLv;

            public List<EnhanceRecipe.SourceItem> userEventSourceList = new List<EnhanceRecipe.SourceItem>();
            public LocationModel.Param.LocationDialogParam locationDialogParam = new LocationModel.Param.LocationDialogParam();

            public class StageObjectStatusList
            {
                public int lv;
                public int val;
            }

            public class EnhanceRecipe
            {
                public class SourceItem
                {
                    public int type;
                    public int id;
                    public int num;
                    public string name;
                }

                public int lv;                                  //!< 必要施設レベル
                public List<SourceItem> sourceList = new List<SourceItem>();
                public List<SourceItem> eventSourceList = new List<SourceItem>();
            }

            public class Supplement
            {
                public string title;
                public string popUpText;
                public string displayParam;
            }
        }
    }
}
