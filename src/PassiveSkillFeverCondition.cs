/// <summary>Holds while the player's mental concentration (fever) is on.</summary>
public class PassiveSkillFeverCondition : PassiveSkillStatusRateCondition
{
	public PassiveSkillFeverCondition(PassiveSkill.ParameterUp param) : base(param)
	{
	}

	public override bool IsEffective(Player player)
	{
		return base.IsEffective(player) || (player != null && (player.GetStatus(Refer.Status.MentalConcentration) != null || player.GetStatus(Refer.Status.MentalConcentrationLv2) != null));
	}
}
