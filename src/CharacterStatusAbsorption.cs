/// <summary>
/// Status holding two rates stored in thousandths: hit.value for normal attacks and hit.num0 for
/// action skills, so value 50 gives 0.05. Each getter multiplies its rate by 1 plus the owner's
/// BuffBoostRate. Setup acts only for the Absorption and GenericAbsorption effects, using a
/// positive num2 as the effect id; for any other effect it does nothing. Duration passes through
/// GetBuffTime.
/// </summary>
public class CharacterStatusAbsorption : CharacterStatus
{
	private float normalAbsorptionRate;

	private float actionSkillAbsorptionRate;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Refer.Status status = (Refer.Status)hit.effect;
		if (status == Refer.Status.Absorption || status == Refer.Status.GenericAbsorption)
		{
			if (hit.value > 0)
			{
				normalAbsorptionRate = (float)hit.value * 0.001f;
			}
			if (hit.num0 > 0)
			{
				actionSkillAbsorptionRate = (float)hit.num0 * 0.001f;
			}
			int effectId = 0;
			if (hit.num2 > 0)
			{
				effectId = hit.num2;
			}
			Setup(owner, hit, effectId);
			statusId = (int)status;
		}
	}

	public float GetNormalAttackAbsorptionRate()
	{
		return normalAbsorptionRate * (1f + (float)owner.BuffBoostRate);
	}

	public float GetActionSkillAbsorptionRate()
	{
		return actionSkillAbsorptionRate * (1f + (float)owner.BuffBoostRate);
	}

	public override bool IsBad()
	{
		return false;
	}

	protected override float GetEffectTime()
	{
		float effectTime = base.GetEffectTime();
		return owner.GetBuffTime(effectTime);
	}
}
