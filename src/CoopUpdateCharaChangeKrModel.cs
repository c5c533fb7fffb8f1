/// <summary>
/// キャラ変更状態更新リクエストのレスポンスのデータを定義
/// </summary>
public class CoopUpdateCharaChangeKrModel : BaseModel
{
	public static string URL = "ajax/coop/updatecharachangestatus";
	/// <summary>
	/// result is an empty Param; no response fields are read for this call.
	/// </summary>
	public CoopUpdateCharaChangeKrModel.Param result = new CoopUpdateCharaChangeKrModel.Param();
	        
	public class Param
	{

	}
}

/// <summary>
/// Request body that holds the new change status as an int.
/// </summary>
public class CoopUpdateCharaChangeKrSendParam
{
	public int status;
}
