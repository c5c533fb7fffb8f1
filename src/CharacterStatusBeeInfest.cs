using UnityEngine;

/// <summary>
/// 蜂まとわり: a swarm stings the owner every second for statVal1 damage and slows it to Num0
/// percent of its speed; a later speed up or down replaces the slow (ResetBaseSpeed).
/// </summary>
public class CharacterStatusBeeInfest : CharacterStatusSpaceTimeEffectBase
{
	const int BEE_EFFECT_ID = 3480;

	float baseSpeed;
	int damageValue;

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

	protected override float GetSpaceTime()
	{
		return 1f;
	}

	protected override DamageData CreateDamageData()
	{
		AttackCollision.Attack attack = new AttackCollision.Attack();
		attack.AttackValue = damageValue;
		DamageData damage = new DamageData();
		damage.Setup(attack, null, -1, owner.defence, null, false, true, false, DamageFontBase.ColorType.Judgment, true, StatusAdder);
		return damage;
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
