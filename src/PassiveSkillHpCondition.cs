/// <summary>Holds while HP is at or below (pinch) or at or above (enough) a share of max HP.</summary>
public class PassiveSkillHpCondition : PassiveSkillStatusRateCondition
{
	private readonly float rate;
	private readonly bool isPinch;

	public PassiveSkillHpCondition(float rate, PassiveSkill.ParameterUp param, bool isPinch) : base(param)
	{
		this.rate = rate;
		this.isPinch = isPinch;
	}

	/// <summary>The condition of the parameter itself: its threshold rate, a pinch below it.</summary>
	public PassiveSkillHpCondition(PassiveSkill.ParameterUp param) : this(param != null ? param.thresholdRate : 0f, param, true)
	{
	}

	public override bool IsEffective(Player player)
	{
		if (base.IsEffective(player))
		{
			return true;
		}
		if (player == null || player.MaxHp <= 0)
		{
			return false;
		}
		float hpRate = (float)player.Hp / player.MaxHp;
		return isPinch ? hpRate <= rate : hpRate >= rate;
	}
}
