/// <summary>
/// A passive skill that works only under a condition (HP or SP above or below a rate, a weapon,
/// a burst ...). While IsEffective its raise, regenerations and combo charge cut apply.
/// </summary>
public class PassiveSkillStatusRateCondition
{
	public PassiveSkill.ParameterUp param;
	public HpSpRegenEx hpRegen;
	public HpSpRegenEx spRegen;
	public PassiveSkill.SpecialActionUp specialActionUp;
	public int comboChargeReduce;
	public float comboChargeCutRate;
	/// <summary>Extra share of burst gauge the holder gains from its attacks while the condition holds.</summary>
	public float burstGaugeGainRate { get { return param.burstGaugeGainRate; } }

	public PassiveSkillStatusRateCondition(PassiveSkill.ParameterUp param)
	{
		this.param = param ?? new PassiveSkill.ParameterUp();
	}

	public virtual bool IsEffective(Player player)
	{
		return param.isAlwaysValid;
	}
}
