/*
 * Holds class-change item holdings. Param wraps a list of Item records, and IsEmpty guards against
 * a null or empty list. GetData scans for the first non-null item whose id equals the requested ID
 * value, defaulting to Normal. The static helpers build icon paths from a numeric item id.
 */
using System.Collections.Generic;

/// <summary>
/// シャードアイテム
/// </summary>
public class AdvancedJobItemModel : BaseModel
{
    /// <summary>
    /// アイテムの ID を定義
    /// </summary>
    public enum ID
    {
        None = 0,

        /// <summary>
        /// 通常クラスチェンジアイテム（シャード）
        /// </summary>
        Normal = 1
    }

    [System.Serializable]
    public class Param
    {
        /// <summary>
        /// アイテム情報
        /// </summary>
        public List<Item> items;

        /// <summary>
        /// データがあるか
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return ((items == null) || !(items.Count > 0));
            }
        }

        /// <summary>
        /// 指定されたアイテムデータ取得
        /// </summary>
        /// <param name="id">アイテムの ID</param>
        /// <returns>指定されたアイテムの情報</returns>
        public Item GetData(ID id = ID.Normal)
        {
            if (IsEmpty)
            {
                return null;
            }

            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];

                if (item == null)
                {
                    continue;
                }

                // The first match wins, so a later item with the same id is never returned; when
                // nothing matches, the result is null.
                if (item.id == (int)id)
                {
                    return item;
                }
            }
            return null;
        }
    }

    public class Item
    {
        public int id;
        public int num;
        public int maxNum;
        public string name;
    }

    #region static function

    /// <summary>
    /// 指定したアイテムに紐づく通常画像パスを返す
    /// </summary>
    /// <param name="id">アイテム ID</param>
    /// <returns>通常画像パス</returns>
    public static string GetImagePath(int id)
    {
        // Pads to three digits: id 1 gives "AdvancedJobItem/Icon/icn_stone_001.png", and ids of
        // 1000 or more print all their digits.
        return string.Format("AdvancedJobItem/Icon/icn_stone_{0:D3}.png", id);
    }

    /// <summary>
    /// 指定したアイテムに紐づくLサイズ画像パスを返す
    /// </summary>
    /// <param name="id">アイテム ID</param>
    /// <returns>Lサイズ画像パス</returns>
    public static string GetLargeImagePath(int id)
    {
        // Same name with an "_l" suffix: id 1 gives "icn_stone_001_l.png".
        return string.Format("AdvancedJobItem/Icon/icn_stone_{0:D3}_l.png", id);
    }

    #endregion
}
