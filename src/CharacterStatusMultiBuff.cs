using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Several buffs at once: the statVal2 rows after this one in the attack are each set up as their
/// own status, marked as contained, and all of them end with this one. The skill's up rate
/// lengthens the time.
/// </summary>
public class CharacterStatusMultiBuff : CharacterStatus
{
	readonly List<CharacterStatus> contained = new List<CharacterStatus>();

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, 0, 0f);
	}

	public void Setup(Character owner, AttackTable.HitData hit, int skillId, float upRate)
	{
		EndContained();
		base.Setup(owner, hit, -1, skillId);
		statusId = (int)Refer.Status.MultiBuff;
		timer *= (1f + upRate);

		if (!AttackTable.Datas.ContainsKey(hit.attackId))
		{
			return;
		}
		AttackTable.Data data = AttackTable.Datas[hit.attackId];
		for (int m = 1; m <= hit.statVal2; m++)
		{
			int index = hit.orderId + m;
			if (index >= data.hitDatas.Count)
			{
				break;
			}
			CharacterStatus status = owner.SetupStatusImpl(owner, data.hitDatas[index]);
			if (status == null)
			{
				continue;
			}
			status.IsMultiBuffContained = true;
			status.timer = timer;
			owner.AddStatus(status);
			contained.Add(status);
		}
		if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(hit.num0 + 1, owner.statusTransform);
		}
	}

	void EndContained()
	{
		foreach (CharacterStatus status in contained)
		{
			if (status != null)
			{
				status.End();
			}
		}
		contained.Clear();
	}

	public override void PreDestroy()
	{
		EndContained();
		base.PreDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
