/*
 * Darkness status: each setup path sets the attacker's bad-status time rate first, then
 * SetupDarkness stores the hit-down share that GetRate returns and the run time, taken from the
 * hit row or from weapon values.
 */
using UnityEngine;

/// <summary>
/// 暗闇: blinds the owner, lowering its hit by statVal1 percent (30 by default) for statVal2
/// seconds.
/// </summary>
public class CharacterStatusDarkness : CharacterStatus
{
	const int DARKNESS_EFFECT_ID = 30;
	const int DEFAULT_HIT_DOWN = 30;

	float hitDownRate;
	float effectTime;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, (StageObject)null);
	}

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		SetupDarkness(owner, hit, hit.statVal1, hit.statVal2);
	}

	public void Setup(Character owner, AttackTable.HitData hit, int weaponParamStatVal1, int weaponParamStatVal2, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		SetupDarkness(owner, hit, weaponParamStatVal1, weaponParamStatVal2);
	}

	void SetupDarkness(Character owner, AttackTable.HitData hit, int hitDown, int time)
	{
		// A value of zero or less takes the default, so 0 gives 0.3 and 45 gives 0.45.
		hitDownRate = (hitDown > 0 ? hitDown : DEFAULT_HIT_DOWN) * 0.01f;
		effectTime = time > 0 ? time : GetDefaultTime();
		base.Setup(owner, hit, DARKNESS_EFFECT_ID);
		statusId = (int)Refer.Status.Darkness;
		// The timer is lengthened by that rate, e.g. 10 s with a rate of 0.5 runs 15 s.
		timer = effectTime * (1f + badStatusTimeUpRate);
	}

	protected override float GetEffectTime()
	{
		return effectTime > 0f ? effectTime : GetDefaultTime();
	}

	/// <summary>
	/// The share of hit the owner loses.
	/// </summary>
	public override float GetRate()
	{
		return hitDownRate;
	}
}
