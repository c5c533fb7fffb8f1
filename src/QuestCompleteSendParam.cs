/*
 * Builds the quest-clear request from InGameManager.Result. It copies gold and soul, passes each
 * id list through Util.XorIntListToIntArray, and copies the party ids and the play figures. The
 * constructor leaves qt, gt and score at their defaults, null, 0 and 0.
 */
using System.Collections.Generic;

/// <summary>
/// Request of a cleared quest: the quest token and what the party got and did, taken from the
/// in-game result. Times are in milliseconds.
/// </summary>
public class QuestCompleteSendParam
{
	public string qt;
	public int gt;
	public int gold;
	public int soul;
	public List<int> cardIds = new List<int>();
	public List<int> weaponIds = new List<int>();
	public List<int> ornamentIds = new List<int>();
	public List<int> itemIds = new List<int>();
	public List<int> destroyEnemyIds = new List<int>();
	public List<int> destroyObjectIds = new List<int>();
	public List<int> openTreasureIds = new List<int>();
	public List<int> spTreasureIds = new List<int>();
	public List<int> randomDropAccessoryGroupIds = new List<int>();
	public List<string> partyUeIds = new List<string>();
	public int playingTime;
	public int restTime;
	public int questGameType;
	public int clearFloorNum;
	public int maxChainNum;
	public int totalDamageAmount;
	public int totalDeadNum;
	public int score;

	/// <summary>
	/// Every list in result must be non-null; a null partyUeIds makes the List constructor throw.
	/// </summary>
	public QuestCompleteSendParam(InGameManager.Result result)
	{
		gold = result.gold;
		soul = result.soul;
		// The list this call returns replaces the empty list created by the field initializer.
		cardIds = Util.XorIntListToIntArray(result.cardIds);
		weaponIds = Util.XorIntListToIntArray(result.weaponIds);
		ornamentIds = Util.XorIntListToIntArray(result.ornamentIds);
		itemIds = Util.XorIntListToIntArray(result.itemIds);
		destroyEnemyIds = Util.XorIntListToIntArray(result.destroyEnemyIds);
		destroyObjectIds = Util.XorIntListToIntArray(result.destroyObjectIds);
		openTreasureIds = Util.XorIntListToIntArray(result.openTreasureIds);
		spTreasureIds = Util.XorIntListToIntArray(result.spTreasureIds);
		randomDropAccessoryGroupIds = Util.XorIntListToIntArray(result.randomDropAccessoryGroupIds);
		// The party ids are copied into a new list, so later changes to result.partyUeIds do not
		// reach this request.
		partyUeIds = new List<string>(result.partyUeIds);
		playingTime = result.PlayingTime;
		restTime = result.RestTime;
		questGameType = result.QuestGameType;
		clearFloorNum = result.ClearFloorNum;
		maxChainNum = result.MaxChainNum;
		totalDamageAmount = result.TotalDamageAmount;
		totalDeadNum = result.TotalDeadNum;
	}
}
