/// <summary>
/// 武器の改造リクエストのデータを定義
/// </summary>
public class DeckCompoWeaponSendParam
{
	/// <summary>
	/// uwId defaults to "-1" and up defaults to 1 until set.
	/// </summary>
	public string       uwId = (-1).ToString();
	public int          up = 1;
}
