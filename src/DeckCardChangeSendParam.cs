/// <summary>
/// デッキ編成カード変更リクエストのデータを定義
/// </summary>
public class DeckCardChangeSendParam
{
	/// <summary>
	/// Both ids are sent as strings.
	/// </summary>
	public string ucId;
	public string cId;
}
