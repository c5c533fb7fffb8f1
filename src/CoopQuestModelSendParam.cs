//サーバーリクエストのモデル定義

/// <summary>
/// クエスト一覧取得リクエストのデータを定義
/// </summary>

public class CoopQuestModelSendParam
{
	/// <summary>
	/// 1:エリア画面で表示 0:エリア画面以外で表示
	/// </summary>
	public int isArea;
	
	/// <summary>
	/// Sent as an int: true becomes 1 and false becomes 0.
	/// </summary>
	public void SetIsArea(bool bIsArea)
	{
		this.isArea = bIsArea ? 1 : 0;
	}
}
