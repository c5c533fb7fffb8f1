/*
 * Groups the picture book request and result models: a paged monster list, a detail request, a
 * paged mission list, and single or bulk reward receipt. Each model pairs a static URL with a
 * result Param and, where needed, a SendParam for the request values. MonsterInfo extends the
 * quest monster data with book-only fields and a list of status entries. The bulk receipt reuses
 * AcceptModel's Param, so both receipt calls share one result shape.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterBook
{
    public class MonsterListModel : BaseModel
    {
        public static string URL = "ajax/picture-book/monster-list";
        public Param result = new Param();

        public class Param
        {
            public int page;
            public int maxPage;
            public int total;
            public int collectionNum;
            /// <summary>
            /// Not initialized here, so it stays null until data fills it; the list Resolve
            /// extension iterates it directly.
            /// </summary>
            public List<MonsterInfo> monsterList;
        }

        public class SendParam
        {
            public int page;
            public int sortType;
            public int sortDesc;
            public List<int> filterList;

            public SendParam()
            {
                // Built in the constructor, so a new SendParam always starts with an empty,
                // non-null filter list.
                filterList = new List<int>();
            }
        }
    }

    public class DetailModel : BaseModel
    {
        public static string URL = "ajax/picture-book/monster-detail";
        public Param result = new Param();

        public class Param
        {

        }

        public class SendParam
        {
            public int id;
        }
    }

    public class MonsterInfo : QuestModel.Param.MonsterInfo
    {
        public string description;
        public int destroyNum;
        public int cameraMode;
        public string joint;
        public int weaponId;
        public float scale;
        public int pictureBookWeaponId;
        public bool hasPictureBookModel;
        public float y;
        public int rotation;
        public int modelId;
        public int styleId;
        public int weaponClass;
        public int weaponSubId;
        public int motionSubType;
        /// <summary>
        /// Holds sub-entries of the same MonsterInfo type, so parts can nest.
        /// </summary>
        public List<MonsterBook.MonsterInfo> partsList = new List<MonsterBook.MonsterInfo>();

        //図鑑用のステータス
        public List<InfoState> infoStateList = new List<InfoState>();
        
        /// <summary>
        /// 図鑑モンスターの状態
        /// </summary>
        public class InfoState
        {
            public enum State
            {
                Lock,    //遭遇していない
                Unread,  //未読
                Readed,  //既読
            }
            /// <summary>
            /// Stores an InfoState.State value as an int (0 Lock, 1 Unread, 2 Readed); the
            /// extension methods compare against these casts.
            /// </summary>
            public int state;         //ここにEnumが入る
            public string text;       //こっちは表示用の文字列
        }
    }

    public class MissionModel : BaseModel
    {
        public static string URL = "ajax/picture-book/reward-list";
        public Param result = new Param();

        public class Param
        {
            public List<Mission> missionList = new List<Mission>();
            public int maxPage;
        }

        public class SendParam
        {
            /// <summary>
            /// Defaults to group 1, the same default as AcceptAllModel.SendParam.
            /// </summary>
            public int group = 1;
            public int page;
            public int isReceived;
        }

        public class Mission
        {
            public enum State
            {
                None,
                Clear,
                Archive,
            }
            public int id;
            public int type;
            public string text;
            public string val;
            public int progress;
            public int total;
            /// <summary>
            /// Holds a Mission.State value as an int: 0 None, 1 Clear, 2 Archive.
            /// </summary>
            public int state;
        }
    }

    public class AcceptModel : BaseModel
    {
        public static string URL = "ajax/picture-book/receive-reward";
        public Param result = new Param();

        public class Param
        {
            public int page;
            public int maxPage;
            public string text;
            public bool hasReward;
            public int receivedNum;
            public int presentNum;
            /// <summary>
            /// Not initialized, unlike MissionModel.Param.missionList.
            /// </summary>
            public List<MonsterBook.MissionModel.Mission> missionList;
        }

        public class SendParam
        {
            public int id;
        }
    }

    public class AcceptAllModel : BaseModel
    {
        public static string URL = "ajax/picture-book/receive-all-reward";
        public MonsterBook.AcceptModel.Param result = new MonsterBook.AcceptModel.Param();

        public class SendParam
        {
            public int group = 1;
            public int page;
        }
    }
}
