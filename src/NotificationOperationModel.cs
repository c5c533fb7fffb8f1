/*
 * Builds analytics records for the news screen. A SendParam captures the news id, the current
 * player's id and Time.time when it is constructed. Each later UpdateAnalyzeData call picks the
 * private analyze id for the event and stores the whole seconds elapsed since construction.
 */
using UnityEngine;

/// <summary>
/// お知らせ操作モデル
/// </summary>
public class NotificationOperationModel : BaseModel
{
    /// <summary>
    /// お知らせ記録
    /// </summary>
	public const string URL = "ajax/web-analyze/send";
	
	/// <summary>
	/// 解析用文字列Id(お知らせオープン)
	/// </summary>
	private const string ANALYZE_ID_NEWS_OPEN = "NEWS_OPEN";
	/// <summary>
	/// 解析用文字列Id(お知らせオープン(重要お知らせ))
	/// </summary>
	private const string ANALYZE_ID_NEWS_OPEN_IMPORTANT = "NEWS_IMPORTANT";
	/// <summary>
	/// 解析用文字列Id(お知らせクローズ)
	/// </summary>
	private const string ANALYZE_ID_NEWS_CLOSE = "NEWS_CLOSE";
	/// <summary>
	/// 解析用文字列Id(お知らせオープン(戻るボタン))
	/// </summary>
	private const string ANALYZE_ID_NEWS_BACK = "NEWS_BACK";

    /// <summary>
    /// イベントタイプ(クリック)
    /// </summary>
    private const int EVENT_TYPE_CLICK = 1;

    /// <summary>
    /// 解析送信パラメータ
    /// </summary>
    public class SendParam
    {
        public int id;
        public int userId;
        public int time;
        public string analyzeId = string.Empty;
        public bool isClient = true;
        public int eventType = EVENT_TYPE_CLICK;
        private float m_startTime;

		public SendParam(int _newsId)
		{
            id = _newsId;
            userId = Singleton<GlobalDataManager>.I.m_Player.info.id;
            eventType = EVENT_TYPE_CLICK;
            // Start point for the elapsed time computed in UpdateAnalyzeData; later updates do not
            // reset it.
            m_startTime = Time.time;
        }

        /// <summary>
        /// 解析用パラメータ更新
        /// </summary>
        /// <param name="_analyzeType"></param>
        public void UpdateAnalyzeData(AnalyzeType _analyzeType)
        {
            switch (_analyzeType)
            {
                case AnalyzeType.NewsOpen: analyzeId = ANALYZE_ID_NEWS_OPEN; break;
                case AnalyzeType.NewsImportant: analyzeId = ANALYZE_ID_NEWS_OPEN_IMPORTANT; break;
                case AnalyzeType.NewsClose: analyzeId = ANALYZE_ID_NEWS_CLOSE; break;
                // An AnalyzeType value outside these four leaves analyzeId as it was, but time is
                // still updated.
                case AnalyzeType.NewsBack: analyzeId = ANALYZE_ID_NEWS_BACK; break;
            }
            // Truncates toward zero: built at 10.2 and updated at 13.9 gives 3.
            time = (int)(Time.time - m_startTime);
        }
    }


    /// <summary>
    /// 解析タイプ
    /// </summary>
    public enum AnalyzeType
    {
        NewsOpen = 0,
        NewsImportant = 1,
        NewsClose = 2,
        NewsBack = 3
    }
}
