/// <summary>
/// The advice a monster's data gives the user in a battle (how to fight it), shown one at a time
/// when a situation has come up often enough.
/// </summary>
public class MonsterAdvice
{
	/// <summary>The situations advice is written for (QuestGenerateModel.MonsterAdviceParam.condition).</summary>
	public enum ConditionCategory
	{
		None = 0,
		Damaged = 1,
		Guarded = 2,
		StatusAilment = 3,
		SkillUsed = 4,
		Attacked = 5,
	}

	/// <summary>The advice shown or waiting to be shown.</summary>
	public QuestGenerateModel.MonsterAdviceParam monsterAdviceInfo;

	/// <summary>When the advice icon was last shown.</summary>
	public float iconShowLastTime;

	/// <summary>How often advice is shown (an index into each advice's counts); -1 shows none.</summary>
	public int frequencyLevel;

	public int GetShowFrequencyLevel()
	{
		return frequencyLevel;
	}

	/// <summary>Takes an advice to show; false while another waits.</summary>
	public bool SetMonsterAdvice(QuestGenerateModel.MonsterAdviceParam param)
	{
		if (monsterAdviceInfo != null)
		{
			return false;
		}
		monsterAdviceInfo = param;
		return true;
	}

	public bool IsShowReady()
	{
		return monsterAdviceInfo != null;
	}

	public void Reset()
	{
		monsterAdviceInfo = null;
	}
}
