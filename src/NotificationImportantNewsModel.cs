using UnityEngine;

/// <summary>
/// お知らせ重要情報モデル
/// </summary>
public class NotificationImportantNewsModel : BaseModel
{
    /// <summary>
    /// 重要情報の更新日時にアップデートがあるかの確認
    /// </summary>
    public const string URL = "ajax/news/news-info";

    /// <summary>
    /// 受け取ったお知らせ情報
    /// </summary>
    public Param result;

    /// <summary>
    /// 引数
    /// </summary>
    public class Param
    {
        /// <summary>
        /// 重要情報の更新日時
        /// </summary>
        public string importantLastUpdate;
    }
}
