/// <summary>Effects of characters shown to the other members of a co-op room.</summary>
public static class CharacterEffect
{
	/// <summary>
	/// Shows a player's regeneration effect on the other members' screens: visual only, and the
	/// relay carries no packet for it, so nothing is sent.
	/// </summary>
	public static void SyncRegenEffect(Player player)
	{
	}
}
