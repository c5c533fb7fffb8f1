using System.Collections.Generic;

/// <summary>Request body for reviving players with an action (a revive rod): the quest tokens, game type and the players revived.</summary>
public class QuestActionContinueSendParam
{
	public string qt = string.Empty;
	public string ct = string.Empty;
	public int gameType;
	public List<string> targetCts = new List<string>();
	public List<int> targetUserIds = new List<int>();
}
