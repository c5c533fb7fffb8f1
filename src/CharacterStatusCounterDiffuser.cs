using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カウンターの拡散: when the owner is hit, every opponent within num1 hundredths (3 by default) is
/// struck back with the attack row after this hit.
/// </summary>
public class CharacterStatusCounterDiffuser : CharacterStatusCounterVeil
{
	protected override Refer.Status VeilStatus { get { return Refer.Status.CounterDiffuser; } }

	public override int OnDamage(DamageData damageData)
	{
		if (damageData == null || damageData.IsSlipDamage)
		{
			return 0;
		}
		float range = hit.num1 > 0 ? hit.num1 * 0.01f : 3f;
		List<Character> targets = new List<Character>();
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara.IsDead() || chara.TeamID == owner.TeamID)
			{
				continue;
			}
			Vector3 diff = chara.GetWeakPointTransform(null).position - owner.myTransform.position;
			diff.y = 0f;
			if (diff.magnitude <= range + chara.GetWeakPointRadius())
			{
				targets.Add(chara);
			}
		}
		Counter(targets);
		return 0;
	}
}
