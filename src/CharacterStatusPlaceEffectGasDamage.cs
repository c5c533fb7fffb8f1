using UnityEngine;

/// <summary>
/// 毒のガス: the gas hurts the party every statVal2 seconds (2 by default) for statVal1 percent of
/// their max HP (5 by default), never below 1 HP.
/// </summary>
public class CharacterStatusPlaceEffectGasDamage : CharacterStatusPlaceEffect
{
	float intervalTimer;

	protected override Refer.Status PlaceStatus { get { return Refer.Status.PlaceEffectGasDamage; } }

	protected override void OnAlwaysEffect()
	{
		if (!isHost || owner.IsDead())
		{
			return;
		}
		float interval = hit.statVal2 > 0 ? hit.statVal2 : 2f;
		intervalTimer += owner.DeltaTime3D;
		if (intervalTimer < interval)
		{
			return;
		}
		intervalTimer = 0f;
		if (!IsDamagedState())
		{
			return;
		}
		int rate = hit.statVal1 > 0 ? hit.statVal1 : 5;
		int value = Mathf.Max(1, Util.Ftoi(owner.MaxHp * rate * 0.01f));
		// The gas never kills.
		value = Mathf.Min(value, owner.Hp - 1);
		if (value <= 0)
		{
			return;
		}
		AttackCollision.Attack attack = new AttackCollision.Attack();
		attack.AttackValue = value;
		DamageData damage = new DamageData();
		damage.Setup(attack, null, -1, owner.defence, null, false, true, false, DamageFontBase.ColorType.Judgment, true, StatusAdder);
		owner.Damage(damage);
	}
}
