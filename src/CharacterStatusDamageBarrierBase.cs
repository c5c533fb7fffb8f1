using UnityEngine;

/// <summary>
/// Base of the damage barriers. The hit's effect is the barrier's own status, so each kind keeps
/// its slot; the kind decides what a hit meets (see OnDamage). Damage-cut barriers keep
/// (100 - statVal1)% of normal damage and (100 - statVal2)% of skill damage, elemental damage
/// alike. A positive num0 ends the barrier after that many hits; a knockback breaks it unless it
/// is a super armour.
/// </summary>
public class CharacterStatusDamageBarrierBase : CharacterStatus, ICharacterStatusDamageBarrier
{
	/// <summary>
	/// What a hit meets, as Character.SetBarrier reads it.
	/// </summary>
	public enum DamageState
	{
		None,
		CancelDamageAndGurd,
		CancelDamage,
		DamageOnePoint,
		DamageCut,
		FixDamage,
	}

	/// <summary>
	/// The barrier kind, which also names its effect.
	/// </summary>
	public Refer.Status EffectID { get; protected set; }

	/// <summary>
	/// A super armour barrier is not broken by a knockback.
	/// </summary>
	public virtual bool IsSuperArmor
	{
		get { return EffectID == Refer.Status.DamageBarrierOfDefence; }
	}

	protected float normalDamageRate = 1f;
	protected float skillDamageRate = 1f;
	protected int hitCountMax;
	protected int hitCount;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num2 > 0 ? hit.num2 : -1);
		statusId = hit.effect;
		EffectID = (Refer.Status)hit.effect;
		normalDamageRate = Mathf.Clamp01(1f - hit.statVal1 * 0.01f);
		skillDamageRate = Mathf.Clamp01(1f - hit.statVal2 * 0.01f);
		if (EffectID == Refer.Status.DamageBarrierSkill)
		{
			// The skill barrier lets normal attacks through.
			normalDamageRate = 1f;
		}
		hitCountMax = hit.num0 > 0 ? hit.num0 : 0;
		hitCount = 0;
	}

	/// <summary>
	/// Meets a hit and tells the owner what became of it (a DamageState).
	/// </summary>
	public override int OnDamage(DamageData damage)
	{
		if (damage == null || damage.IsSlipDamage)
		{
			return (int)DamageState.None;
		}
		DamageState state;
		switch (EffectID)
		{
		case Refer.Status.DamageBarrierOfDefence:
			state = DamageState.CancelDamageAndGurd;
			break;
		case Refer.Status.DamageBarrierLongRange:
			// Only shots from afar are stopped.
			state = damage.IsLongRange ? DamageState.CancelDamage : DamageState.None;
			break;
		default:
			state = DamageState.DamageCut;
			break;
		}
		if (state != DamageState.None && hitCountMax > 0)
		{
			hitCount++;
			if (hitCount >= hitCountMax)
			{
				End();
			}
		}
		return (int)state;
	}

	public virtual float NormalDamageRate()
	{
		return normalDamageRate;
	}

	public virtual float NormalElementDamageRate()
	{
		return normalDamageRate;
	}

	public virtual float SkillDamageRate()
	{
		return skillDamageRate;
	}

	public virtual float SkillElementDamageRate()
	{
		return skillDamageRate;
	}

	public virtual void OnKnockBack()
	{
		if (!IsSuperArmor)
		{
			End();
		}
	}

	public override bool IsBad()
	{
		return false;
	}
}
