using UnityEngine;

/// <summary>
/// リジェネ: heals the owner by its heal data every Num0 seconds (2 s by default) for Num1 seconds.
/// </summary>
public class CharacterStatusRegen : CharacterStatusSpaceTimeEffectBase
{
	const int REGEN_EFFECT_ID = 510;

	protected HealData healData;

	protected virtual Refer.Status RegenStatus { get { return Refer.Status.Regen; } }

	public void Setup(Character owner, HealData healData, AttackTable.HitData hit)
	{
		this.healData = healData;
		base.Setup(owner, hit, REGEN_EFFECT_ID);
		statusId = (int)RegenStatus;
	}

	protected override float GetSpaceTime()
	{
		if (hit != null && hit.Num0 > 0f)
		{
			return hit.Num0;
		}
		return base.GetSpaceTime();
	}

	protected override void OnSlipAction()
	{
		if (healData != null && !owner.IsDead())
		{
			owner.Heal(healData);
		}
	}

	protected override bool IsDamagedState()
	{
		// Healing goes on whatever the owner is doing.
		return true;
	}

	protected override void PlayEffect(int id)
	{
		PlayEffectGround(id);
	}

	public override bool IsBad()
	{
		return false;
	}
}
