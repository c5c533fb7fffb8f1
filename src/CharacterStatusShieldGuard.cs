using UnityEngine;

/// <summary>
/// 盾防御: the owner raises a shield that cuts the damage of every hit by statVal1 percent (50 by
/// default) while it lasts.
/// </summary>
public class CharacterStatusShieldGuard : CharacterStatus
{
	const int SHIELD_GUARD_EFFECT_ID = 3470;
	const int DEFAULT_CUT = 50;

	float cutRate;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, (StageObject)null);
	}

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		SetStatusAdder(attacker);
		cutRate = Mathf.Clamp01((hit.statVal1 > 0 ? hit.statVal1 : DEFAULT_CUT) * 0.01f);
		base.Setup(owner, hit, SHIELD_GUARD_EFFECT_ID);
		statusId = (int)Refer.Status.ShieldGuard;
	}

	public override int OnDamage(DamageData damageData)
	{
		if (damageData == null || damageData.IsSlipDamage)
		{
			return 0;
		}
		damageData.DamageValue = Util.Ftoi(damageData.DamageValue * (1f - cutRate));
		return 0;
	}

	public override float GetRate()
	{
		return cutRate;
	}

	public override bool IsBad()
	{
		return false;
	}
}
