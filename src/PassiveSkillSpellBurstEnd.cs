/// <summary>Holds for a while after a spell burst ends (the parameter's target is the time in seconds).</summary>
public class PassiveSkillSpellBurstEnd : PassiveSkillStatusRateCondition
{
	private float endTime = -1f;

	public PassiveSkillSpellBurstEnd(PassiveSkill.ParameterUp param) : base(param)
	{
	}

	/// <summary>The spell burst has just ended: the raise holds from now.</summary>
	public void OnSpellBurstEnd()
	{
		endTime = UnityEngine.Time.time;
	}

	public override bool IsEffective(Player player)
	{
		return base.IsEffective(player) || (endTime >= 0f && UnityEngine.Time.time - endTime <= param.targetId);
	}
}
