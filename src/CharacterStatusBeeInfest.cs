using UnityEngine;

/// <summary>
/// 蜂まとわり: a swarm stings the owner every second for statVal1 damage and slows it to Num0
/// percent of its speed; a later speed up or down replaces the slow (ResetBaseSpeed).
/// </summary>
public class CharacterStatusBeeInfest : CharacterStatusSlipDamage
{
	const int BEE_EFFECT_ID = 3480;

	float baseSpeed;

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		SetStatusAdder(attacker);
		Setup(owner, hit);
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, BEE_EFFECT_ID);
		statusId = (int)Refer.Status.BeeInfest;
		timer *= (1f + badStatusTimeUpRate);
		damageValue = hit.statVal1 > 0 ? hit.statVal1 : 1;
		baseSpeed = hit.Num0 > 0f ? hit.Num0 * 0.01f - 1f : 0f;
	}

	public override float GetRate()
	{
		return baseSpeed;
	}

	public void ResetBaseSpeed()
	{
		baseSpeed = 0f;
	}
}
