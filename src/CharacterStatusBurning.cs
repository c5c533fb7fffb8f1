using UnityEngine;

/// <summary>
/// 火炎: burns the owner every second for a share of the attacker's attack (statVal1 in 0.1%),
/// for statVal2 seconds (10 s by default), tinting it red.
/// </summary>
public class CharacterStatusBurning : CharacterStatusSlipDamage
{
	protected const int BURNING_EFFECT_ID = 25;
	protected static readonly Color statusColor = new Color(1f, 0.35f, 0.2f, 1f);

	protected Character attacker;
	protected float effectTime;

	protected virtual Refer.Status BurningStatus { get { return Refer.Status.Burning; } }

	protected virtual int BurningEffectId { get { return BURNING_EFFECT_ID; } }

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		this.attacker = attacker as Character;
		effectTime = hit.statVal2 > 0 ? hit.statVal2 : GetDefaultTime();
		SetupBurning(owner, hit, hit.statVal1);
	}

	public void Setup(Character owner, AttackTable.HitData hit, int weaponParamStatVal1, int weaponParamStatVal2, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		this.attacker = attacker as Character;
		effectTime = weaponParamStatVal2 > 0 ? weaponParamStatVal2 : GetDefaultTime();
		SetupBurning(owner, hit, weaponParamStatVal1);
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, StatusAdder);
	}

	void SetupBurning(Character owner, AttackTable.HitData hit, int damageRate)
	{
		base.Setup(owner, hit, BurningEffectId);
		statusId = (int)BurningStatus;
		// damageRate is in 0.1% of the attacker's attack; without an attacker the burn does 1.
		damageValue = attacker != null ? Util.Ftoi(attacker.AttackValue * (damageRate * 0.001f)) : 0;
		if (damageValue < 1)
		{
			damageValue = 1;
		}
		timer = effectTime * (1f + badStatusTimeUpRate);
		owner.SetStatusColor(this, statusColor);
		OnBurningStart();
	}

	protected virtual void OnBurningStart()
	{
	}

	protected override float GetEffectTime()
	{
		return effectTime > 0f ? effectTime : GetDefaultTime();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (owner != null)
		{
			owner.RemoveStatusColor(this);
		}
	}
}
