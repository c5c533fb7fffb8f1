/// <summary>
/// Logo effects played on the bingo sheet; UI_BingoUtil maps each to its prefab path.
/// </summary>
public enum BingoEffectType
{
	Bingo,
	Complete,
	Next,
}
