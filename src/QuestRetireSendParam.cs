using System.Collections.Generic;

/// <summary>Request body for giving up a quest: the quest token, game type, what the player got so far and the enemies still checked.</summary>
public class QuestRetireSendParam
{
	public string qt = string.Empty;
	public int gt;
	public int gold;
	public int soul;
	public List<int> destroyEnemyIds = new List<int>();
	public List<string> partyUeIds = new List<string>();
	public List<int> checkEnemyIds = new List<int>();

	public QuestRetireSendParam(InGameManager.Result result)
	{
		gold = result.gold;
		soul = result.soul;
		foreach (XorInt id in result.destroyEnemyIds)
		{
			destroyEnemyIds.Add(id);
		}
		partyUeIds.AddRange(result.partyUeIds);
	}
}
