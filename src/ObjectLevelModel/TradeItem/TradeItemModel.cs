/*
 * Defines the object level trade request and result. SendParam carries event, status type, level,
 * difficulty and location. ReceiveParam.result returns a trade flag, items, a location dialog and
 * special location actions.
 */
using System.Collections.Generic;

namespace ObjectLevelModel.TradeItem
{
    public class SendParam
    {
        public static string URL = "ajax/object-level/tradeitem";

        public int eventId;
        public int statusType;
        public int lv;
        public int hard;
        public int locationId;

        public SendParam() { }

        public SendParam(int eventId, int statusType, int level, int hard, int locationId)
        {
            this.eventId = eventId;
            this.statusType = statusType;
            // The level argument is stored in the lv field.
            this.lv = level;
            this.hard = hard;
            this.locationId = locationId;
        }
    }

    public class ReceiveParam : BaseModel
    {
        /// <summary>
        /// Starts null, as in the display status model.
        /// </summary>
        public Param result;

        [System.Serializable]
        public class Param
        {
            public bool tradeFlag;
            public List<ItemModel.Param> items = new List<ItemModel.Param>();
            public LocationModel.Param.LocationDialogParam locationDialogParam = new LocationModel.Param.LocationDialogParam();
            public List<SpecialLocationActionParam> specialLocationActs = new List<SpecialLocationActionParam>();
        }
    }
}
