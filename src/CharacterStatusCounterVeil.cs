using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カウンターの衣: whoever hits the owner is struck back at once with the attack row after this
/// hit; effect num0 on the owner, num0+1 on each counter. Set up like the flame veil.
/// </summary>
public class CharacterStatusCounterVeil : CharacterStatusFlameVeil
{
	protected override Refer.Status VeilStatus { get { return Refer.Status.CounterVeil; } }

	public override int OnDamage(DamageData damageData)
	{
		if (damageData == null || damageData.IsSlipDamage)
		{
			return 0;
		}
		Character attacker = damageData.Attacker as Character;
		if (attacker != null)
		{
			Counter(new List<Character> { attacker });
		}
		return 0;
	}

	/// <summary>
	/// Strikes each live opponent given with the counter row.
	/// </summary>
	protected void Counter(List<Character> targets)
	{
		if (!owner.IsOriginal && !owner.IsStandalone)
		{
			return;
		}
		if (!AttackTable.Datas.ContainsKey(hit.attackId))
		{
			return;
		}
		AttackTable.Data data = AttackTable.Datas[hit.attackId];
		int order = hit.orderId + 1 < data.hitDatas.Count ? hit.orderId + 1 : hit.orderId;
		bool any = false;
		foreach (Character target in targets)
		{
			if (target == null || target.IsDead() || target.TeamID == owner.TeamID)
			{
				continue;
			}
			AttackCollision ac = AttackCollision.CreateAttackBoxCollision(owner, owner.gameObject, data, order, Vector3.zero, Vector3.zero, string.Empty, 0.1f);
			if (ac == null)
			{
				continue;
			}
			ac.isForcedCutSpAdd = true;
			target.BeHurt(target.GetWeakPointTransform(null).gameObject, ac);
			PlayTriggerEffect(target.statusTransform);
			any = true;
		}
		if (any)
		{
			PlayTriggerSe();
		}
	}
}
