using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 炎の拡散: every second, opponents within num1 hundredths of the owner (3 by default) catch fire
/// from this status's hit; effect num0 on the owner, num0+1 on each catch.
/// </summary>
public class CharacterStatusFlameDiffuser : CharacterStatusFlameVeil
{
	const float INTERVAL = 1f;

	float intervalTimer;

	protected override Refer.Status VeilStatus { get { return Refer.Status.FlameDiffuser; } }

	public override int OnDamage(DamageData damageData)
	{
		// The diffuser burns around it on its own; being hit does nothing.
		return 0;
	}

	protected override void OnAlwaysEffect()
	{
		if (!owner.IsOriginal && !owner.IsStandalone)
		{
			return;
		}
		intervalTimer += owner.DeltaTime3D;
		if (intervalTimer < INTERVAL)
		{
			return;
		}
		intervalTimer = 0f;
		float range = hit.num1 > 0 ? hit.num1 * 0.01f : 3f;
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
				Ignite(chara);
			}
		}
	}
}
