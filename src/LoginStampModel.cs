/*
 * Describes the login stamp response: result carries the stamp count, the stamp list, a daily
 * bonus, login totals and the LoginSlotDataKr slot status. Each LoginStampInfo stores its reward
 * as a type code and a raw val string. Its properties parse that string according to the type and
 * return -1, an empty string or 1 when the type does not match or parsing fails. The static
 * GetStampImagePath builds an item image path from an item id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ログイン所得モデル
/// </summary>
public class LoginStampModel : BaseModel {

    [SerializeField]
	public Param result = new Param();
	public static string URL = "ajax/korea/loginstamp";

    /// <summary>
    /// リザルト
    /// </summary>
	[System.Serializable]
	public class Param{
        [SerializeField]
        public int totalStampCount;//トータルスタンプ数
        [SerializeField]
        public List<LoginStampInfo> loginStampList = new List<LoginStampInfo>();
        [SerializeField]
        public DailyBonusModel.GetBonus getLoginBonus = new DailyBonusModel.GetBonus();
        [SerializeField]
        public string description;
        [SerializeField]
        public int totalLoginCount;
        [SerializeField]
        public bool isShowTotalLoginCount;
        /// <summary>
        /// スロット情報
        /// </summary>
        [SerializeField]
        public LoginSlotDataKr slotStatus = new LoginSlotDataKr();
	}

    /// <summary>
    /// ログインスタンプデータ
    /// </summary>
    public class LoginStampInfo
    {
        public int number;                 //!< スタンプカードの配列番号 0スタート
        public int type;                   //!< 報酬の種類
        public string val;//!< それぞれの報酬の値
        public enum TypeIndex
        {
            Card = 1,       //!<報酬：カード
            Gold = 2,       //!<報酬：ゴールド
            Eather = 3,     //!<エーテル(未実装)
            Mate = 4,       //!<報酬：交配券
            Crystal = 5,    //!<報酬：宝石
            Weapon = 6,     //!<報酬：武器
            Building = 7,    //!<報酬：ロケーション施設
            Item = 8,       //!<報酬：行商アイテム
            Soul = 9,       //!<報酬：遺魂
        }

        public TypeIndex BonusType
        {
            // Casts without a range check, so a type code outside the enum still yields a
            // TypeIndex that matches no named member.
            get { return (TypeIndex)type; }
            set { type = (int)value; }
        }

        public int Num
        {
            get
            {
                switch(BonusType)
                {
                    // Item rewards keep the count after a comma: val "12,3" gives 3, while "12" or
                    // an unparsable second part gives 1.
                    case TypeIndex.Item:
                        string[] strValue = val.Split(',');
                        int value = 0;
                        if(strValue.Length > 1 && int.TryParse(strValue[1], out value))
                        {
                            return value;
                        }
                        else
                        {
                            return 1;
                        }
                 
                    // These rewards count as a single unit whatever val holds.
                    case TypeIndex.Card:
                    case TypeIndex.Weapon:
                    case TypeIndex.Building:
                        return 1;
                    // Other types keep a plain number in val, so "500" gives 500; text that does
                    // not parse falls back to 1.
                    default:
                        int int_val;
                        if(int.TryParse(val, out int_val))
                        {
                            return int_val;
                        }
                         return 1;
                }
            }
        }

        public int cId
        {
            get
            {
                // Only card rewards carry a card id, taken from the part before the first comma:
                // "1001,2" gives 1001. Other types or a bad number give -1.
                if(BonusType != TypeIndex.Card) { return -1; }
                string[] strValue = val.Split(',');
                int result;
                if(int.TryParse(strValue[0], out result))
                {
                    return result;
                }
                else
                {
                    return -1;
                }
            }
        }
        
        public int wId
        {
            get
            {
                if(BonusType != TypeIndex.Weapon) { return -1; }
                int result;
                // Weapon rewards parse the whole val, so any comma makes this return -1.
                if(int.TryParse(val, out result))
                {
                    return result;
                }
                else
                {
                    return -1;
                }
            }
        }

        public int iId
        {
            get
            {
                // Same first-part rule as cId, but for item rewards; the result feeds
                // GetStampImagePath.
                if(BonusType != TypeIndex.Item) { return -1; }
                string[] strValue = val.Split(',');
                int result;
                if(int.TryParse(strValue[0], out result))
                {
                    return result;
                }
                else
                {
                    return -1;
                }
            }
        }
        
        public string buildingModelId
        {
            get
            {
                if(BonusType != TypeIndex.Building) { return string.Empty; }
                string[] strValue = val.Split(',');
                //!<装飾施設のモデルIDが後抱え
                if(strValue.Length > 1)
                {
                    // The model id is the second comma-separated part, so "5,deco01" gives
                    // "deco01".
                    return strValue[1];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string GetStampImagePath()
        {
            return LoginStampModel.GetStampImagePath(iId);
        }
    }

    public static string GetStampImagePath(int iId)
    {
        // Pads the id to six digits: 42 becomes "Item/Images/item_kr_stamp_000042.png".
        return string.Format("Item/Images/item_kr_stamp_{0:D6}.png", iId);
    }
}
