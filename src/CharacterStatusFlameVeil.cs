using UnityEngine;

/// <summary>
/// 炎の衣: the owner wears flames (effect num0). Whoever hits it catches fire from the hit row of
/// this status (burning by its statVal1 and statVal2); num0+1 flares on each catch.
/// </summary>
public class CharacterStatusFlameVeil : CharacterStatusTriggerEffect
{
	protected virtual Refer.Status VeilStatus { get { return Refer.Status.FlameVeil; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)VeilStatus;
	}

	public override int OnDamage(DamageData damageData)
	{
		if (damageData == null || damageData.IsSlipDamage)
		{
			return 0;
		}
		Character attacker = damageData.Attacker as Character;
		if (attacker != null && !attacker.IsDead() && attacker.TeamID != owner.TeamID)
		{
			Ignite(attacker);
		}
		return 0;
	}

	protected void Ignite(Character target)
	{
		if (target.SetupBurning(hit, owner) != null)
		{
			PlayTriggerEffect(target.statusTransform);
			PlayTriggerSe();
		}
	}
}
