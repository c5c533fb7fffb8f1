/*
 * Holds the response of the all-trade-shops list call. Each entry gives display text, an image
 * name, a period string and a group id, and resolves its image path through AreaModel. groupId is
 * -1 when the response omits it.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

public class TradeShopEventListModel : BaseModel {
    public static string URL = "ajax/city/shop-trade-list-all";
    public Param result = new Param();

    public class Param {
        /// 交換所
        public List<TradeShopInfo> tradeShopList = new List<TradeShopInfo>();
    }
    public class TradeShopInfo {
        /// 交換所アイテムの文言（"ようせいのプロポーズ交換所"）
        public string rareItemInfo;
        /// 交換所アイテムの画像パス
        public string img;
        /// 開催期間文言（[2025-03-31 14:59:00] ～ [2025-04-06 14:59:00]）
        public string timeInfo;
        /// グループID
        public int groupId = -1;

        /// 絶対パスで画像のパスを取得する
        public string GetImgPath() {
            return AreaModel.GetEventImageAssetPath(img);
        }
    }
}
