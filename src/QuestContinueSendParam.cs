/// <summary>Request body for continuing a quest with crystals: the quest tokens, game type, crystals held and (co-op) the player revived.</summary>
public class QuestContinueSendParam
{
	public string qt = string.Empty;
	public string ct = string.Empty;
	public int gameType;
	public int nowCrystal;
	public string targetCt = string.Empty;
	public int targetUserId;
}
