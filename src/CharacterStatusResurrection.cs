using UnityEngine;

/// <summary>
/// 捨て身の防衛: once while it lasts, a hit that would kill the owner leaves it at 1 HP instead;
/// the status then ends.
/// </summary>
public class CharacterStatusResurrection : CharacterStatus
{
	const int GUARD_EFFECT_ID = 7847;
	const int SAVED_EFFECT_ID = 7848;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, GUARD_EFFECT_ID);
		statusId = (int)Refer.Status.Resurrection;
	}

	public override int OnDamage(DamageData damageData)
	{
		if (damageData == null || owner.IsDead())
		{
			return 0;
		}
		int total = damageData.DamageValue + damageData.ElementDamageValue;
		if (total < owner.Hp)
		{
			return 0;
		}
		// The lethal hit is cut down so exactly 1 HP is left.
		int keep = owner.Hp - 1 - damageData.ElementDamageValue;
		damageData.DamageValue = keep > 0 ? keep : 0;
		if (Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(SAVED_EFFECT_ID, owner.statusTransform);
		}
		End();
		return 1;
	}

	public override bool IsBad()
	{
		return false;
	}
}
