/// <summary>
/// クエストキャラ会話ログ
/// args qid int
/// args skip_flg int optional
/// </summary>
public class CoopTalkReadLogModel  : BaseModel
{
	public static string URL = "ajax/coop2/logtalkread";
	/// <summary>
	/// Returns true, so the response to this log call is skipped.
	/// </summary>
	public override bool SkipResponse{ get{ return true; } }
	
	public class CoopTalkReadLogPostParameter
	{
		public int qid;	// クエストID
		public int skipFlg;
	}
}
