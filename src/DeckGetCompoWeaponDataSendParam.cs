/// <summary>
/// 武器の改造情報取得リクエストのデータを定義
/// </summary>
public class DeckGetCompoWeaponDataSendParam
{
	/// <summary>
	/// wId stays -1 until a weapon is set, and level starts at 1.
	/// </summary>
	public int    wId = -1;
	public int    level = 1;
}
