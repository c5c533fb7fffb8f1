/// <summary>Holds while the player's burst gauge is at or above the parameter's share.</summary>
public class PassiveSkillBurstCondition : PassiveSkillStatusRateCondition
{
	public PassiveSkillBurstCondition(PassiveSkill.ParameterUp param) : base(param)
	{
	}

	public override bool IsEffective(Player player)
	{
		return base.IsEffective(player) || (player != null && player.burstSkillGaugeController != null && player.burstSkillGaugeController.CurrentPercent >= param.thresholdRate);
	}
}
