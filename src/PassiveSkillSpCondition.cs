/// <summary>Holds while SP is at or above the parameter's share of max SP.</summary>
public class PassiveSkillSpCondition : PassiveSkillStatusRateCondition
{
	public PassiveSkillSpCondition(PassiveSkill.ParameterUp param) : base(param)
	{
	}

	public override bool IsEffective(Player player)
	{
		return base.IsEffective(player) || (player != null && player.SpRate >= param.thresholdRate);
	}
}
