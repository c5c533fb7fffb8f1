using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 時間操作: slows the whole battle to Num0 percent of its speed (50 by default) while it lasts; the
/// normal speed comes back when it ends.
/// </summary>
public class CharacterStatusTimeScale : CharacterStatus
{
	const int DEFAULT_SCALE = 50;

	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> set)
	{
		if (0 < hitInfo.num2)
		{
			set.Add(hitInfo.num2);
			set.Add(hitInfo.num2 + 1);
		}
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num2);
		statusId = (int)Refer.Status.TimeScale;
		float scale = (hit.num0 > 0 ? hit.num0 : DEFAULT_SCALE) * 0.01f;
		// Shared time is never scaled in co-op.
		if (!CoopManager.IsValid() || !CoopManager.I.IsCoop)
		{
			Singleton<TimeManager>.I.SetTimeScale(scale);
		}
	}

	public override void PreDestroy()
	{
		if (hit != null && hit.num2 > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(hit.num2 + 1, owner.statusTransform);
		}
		base.PreDestroy();
	}

	protected override void OnDestroy()
	{
		if (TimeManager.IsValid() && (!CoopManager.IsValid() || !CoopManager.I.IsCoop))
		{
			Singleton<TimeManager>.I.SetTimeScale(1f);
		}
		base.OnDestroy();
	}

	protected override float GetEffectTime()
	{
		// Num1 is real seconds; the slowed timer of the owner would stretch it otherwise.
		return base.GetEffectTime() * (hit != null && hit.num0 > 0 ? hit.num0 * 0.01f : DEFAULT_SCALE * 0.01f);
	}

	public override bool IsBad()
	{
		return false;
	}
}
