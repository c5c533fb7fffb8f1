using UnityEngine;
using System.Collections.Generic;

public class ModelUtil : BaseModel {


    /// <summary>
    /// アイテム情報
    /// </summary>
    public class Item
    {
        public Item()
        {
        }
        //!< アイテムの種類
        /// <summary>
        /// アイテムの大別
        /// </summary>
        public enum Type
        {
            NONE = -1,
            CHARA = 1,     //!< キャラ
            GOLD = 2,      //!< ゴールド
            JEWEL = 5,     //!< 宝石
            WEAPON = 6,    //!< ウェポン
            ORNAMENT = 7,  //!< 装飾品
            ITEM = 8,      //!< アイテム
            SOUL = 9,      //!< ソウル
            EXP = 10,      //!< 経験値
        };

        /// <summary>
        /// Casts without checking, so types 3 and 4 give values with no name.
        /// </summary>
        public Type eType { get { return (Type)type; } }
        public int type;
        public int num;        //!< アイテムの数
        public int id;         //!< アイテムID
        public int rarity;     //!< アイテムのレア
    }

    //!< 獲得報酬
    public class RewardItem
    {
        public int targetNum;   //!< 報酬候補レアリティ
        public int boxRarity;   //!< 獲得したボックスのレアリティ
        /// <summary>
        /// Loop counts from the draw are taken from the response without change.
        /// </summary>
        public int loop;        //!< スゴロク抽選が何回ループしたか
        public int loopNum;     //!< ループ抽選内で獲得した数
        /// <summary>
        /// Created empty so callers can iterate it even when no rewards arrive.
        /// </summary>
        public List<Item> items = new List<Item>(); //!< クエスト報酬一覧
    }
}
