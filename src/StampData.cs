/// <summary>
/// Stamp data. A player keeps one stamp deck for the co-op wait menu and one for battle.
/// </summary>
public class StampData
{
	public enum DeckType
	{
		WAIT_MENU = 0,
		INGAME
	}
}
