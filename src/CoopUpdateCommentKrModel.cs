/// <summary>
/// コメント更新リクエストのレスポンスのデータを定義
/// </summary>
public class CoopUpdateCommentKrModel : BaseModel
{
	public static string URL = "ajax/coop/updatecomment";
	/// <summary>
	/// Empty Param; no response fields are read for this call.
	/// </summary>
	public CoopUpdateCommentKrModel.Param result = new CoopUpdateCommentKrModel.Param();
	        
	public class Param
	{

	}

}

/// <summary>
/// Request body that carries the comment text.
/// </summary>
public class CoopUpdateCommentKrSendParam
{
	public string comment;
}
