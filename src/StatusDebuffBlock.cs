/// <summary>
/// Debuff thresholds of a defence: how much build-up of each debuff it takes before it sets in.
/// A threshold of 0 means the debuff never sets in.
/// </summary>
public class StatusDebuffBlock
{
	public const int DEFAULT_BLOCK = 100;

	public int atkDown = DEFAULT_BLOCK;
	public int defDown = DEFAULT_BLOCK;
	public int allElementDown = DEFAULT_BLOCK;
	public int sprDown = DEFAULT_BLOCK;
	public int allStatusDown = DEFAULT_BLOCK;
	public int paramDown = DEFAULT_BLOCK;
	public int healAndEnhanceBlock = DEFAULT_BLOCK;
	public int weakBlockDown = DEFAULT_BLOCK;

	/// <summary>The debuff with the lowest threshold that can set in; 0 when none can.</summary>
	public Refer.AbnormalState GetWeakDebuffState()
	{
		Refer.AbnormalState[] states =
		{
			Refer.AbnormalState.DebuffAtkDown, Refer.AbnormalState.DebuffDefDown, Refer.AbnormalState.DebuffAllElementDown,
			Refer.AbnormalState.DebuffSprDown, Refer.AbnormalState.DebuffAllStatusDown, Refer.AbnormalState.DebuffParamDown,
			Refer.AbnormalState.DebuffHealEnhanceBlock, Refer.AbnormalState.DebuffWeakBlockDown,
		};
		int[] values = { atkDown, defDown, allElementDown, sprDown, allStatusDown, paramDown, healAndEnhanceBlock, weakBlockDown };
		Refer.AbnormalState weak = 0;
		int weakBlock = int.MaxValue;
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] > 0 && values[i] < weakBlock)
			{
				weak = states[i];
				weakBlock = values[i];
			}
		}
		return weak;
	}

	public void Setup(QuestGenerateModel.Monster monster)
	{
		atkDown = monster.atkDown;
		defDown = monster.defDown;
		allElementDown = monster.elementDown;
		sprDown = monster.sprDown;
		allStatusDown = monster.statusDown;
		paramDown = monster.paramDown;
		healAndEnhanceBlock = monster.healAndEnhanceBlock;
		weakBlockDown = monster.weakDown;
	}
}
