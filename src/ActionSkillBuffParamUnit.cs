/// <summary>
/// One stacking buff of a passive skill: each stack (up to BuffCountMax) adds the unit amounts;
/// the add* values are the current totals.
/// </summary>
public class ActionSkillBuffParamUnit
{
	/// <summary>
	/// Cap on stacks that StackBuff enforces; at zero or less no stack is ever added.
	/// </summary>
	public int BuffCountMax;
	public float addAtkRateUnit;
	public float addDefRateUnit;
	public float addHitRateUnit;
	public float addAtkValueUnit;
	public float addDefValueUnit;
	public float addHitValueUnit;
	public float addAtkSpeedRateUnit;
	public float addMoveSpeedRateUnit;
	public float addDamageCutRateUnit;
	public float addHealUpRateUnit;
	public float addActionSkillDamageRateUnit;
	public float addActionSkillRateUnit;
	public float addSpOffRateUnit;

	/// <summary>
	/// Starts at 0 and changes only through StackBuff and ClearStack, so every total below is zero
	/// until the first stack.
	/// </summary>
	public int BuffCount { get; private set; }

	/// <summary>
	/// Each total is the unit amount times the stack count, for example a unit of 0.05 with three
	/// stacks gives 0.15.
	/// </summary>
	public float addAtkRate { get { return addAtkRateUnit * BuffCount; } }
	public float addDefRate { get { return addDefRateUnit * BuffCount; } }
	public float addHitRate { get { return addHitRateUnit * BuffCount; } }
	public float addAtkValue { get { return addAtkValueUnit * BuffCount; } }
	public float addDefValue { get { return addDefValueUnit * BuffCount; } }
	public float addHitValue { get { return addHitValueUnit * BuffCount; } }
	public float addAtkSpeedRate { get { return addAtkSpeedRateUnit * BuffCount; } }
	public float addMoveSpeedRate { get { return addMoveSpeedRateUnit * BuffCount; } }
	public float addDamageCutRate { get { return addDamageCutRateUnit * BuffCount; } }
	public float addHealUpRate { get { return addHealUpRateUnit * BuffCount; } }
	public float addActionSkillDamageRate { get { return addActionSkillDamageRateUnit * BuffCount; } }
	public float addActionSkillRate { get { return addActionSkillRateUnit * BuffCount; } }
	public float addSpOffRate { get { return addSpOffRateUnit * BuffCount; } }

	/// <summary>One more stack, while below the max; true when it stacked.</summary>
	public bool StackBuff()
	{
		// Uses >= so a max lowered below the current count refuses further stacks, though the
		// count itself is not reduced.
		if (BuffCount >= BuffCountMax)
		{
			return false;
		}
		BuffCount++;
		return true;
	}

	public void ClearStack()
	{
		// Zeroes every total at once; the unit amounts and the max stay as they were.
		BuffCount = 0;
	}
}
