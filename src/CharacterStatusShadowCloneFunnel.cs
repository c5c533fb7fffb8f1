using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 分身ファンネル: clones (num2 of them, 3 by default; effect num0) float around the owner and each
/// shoots the bullet num1 at the owner's target whenever the owner starts an action skill. The
/// status ends with the last clone.
/// </summary>
public class CharacterStatusShadowCloneFunnel : CharacterStatus
{
	const float FUNNEL_DISTANCE = 1.2f;

	protected readonly List<ShadowCloneFunnel> funnels = new List<ShadowCloneFunnel>();

	protected virtual Refer.Status FunnelStatus { get { return Refer.Status.ShadowCloneFunnel; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		DestroyAll();
		base.Setup(owner, hit, -1);
		statusId = (int)FunnelStatus;
		int count = GetFunnelCount(hit);
		for (int i = 0; i < count; i++)
		{
			// Funnels stand on a half circle behind the owner.
			float angle = count == 1 ? 180f : 90f + 180f * i / (count - 1);
			Vector3 position = Quaternion.Euler(0f, angle, 0f) * Vector3.forward * FUNNEL_DISTANCE + Vector3.up * 1.5f;
			GameObject holder = new GameObject("ShadowCloneFunnel" + i);
			holder.transform.parent = owner.transform;
			holder.transform.localPosition = position;
			ShadowCloneFunnel funnel = holder.AddComponent<ShadowCloneFunnel>();
			funnel.Setup(i, owner, hit.num0, position, GetFunnelBulletId(hit, i), hit);
			funnels.Add(funnel);
		}
	}

	protected virtual int GetFunnelCount(AttackTable.HitData hit)
	{
		return hit.num2 > 0 ? hit.num2 : 3;
	}

	protected virtual int GetFunnelBulletId(AttackTable.HitData hit, int index)
	{
		return hit.num1;
	}

	public override void OnActionSkillStart(int actionSkillId)
	{
		AttackAll(actionSkillId);
	}

	protected void AttackAll(int attackSkillId)
	{
		if (!owner.IsOriginal && !owner.IsStandalone)
		{
			return;
		}
		foreach (ShadowCloneFunnel funnel in funnels)
		{
			if (funnel != null)
			{
				funnel.Attack(attackSkillId, CharacterStateAction.SKILL_TYPE.NONE);
			}
		}
	}

	protected override void OnAlwaysEffect()
	{
		funnels.RemoveAll(f => f == null);
		if (funnels.Count == 0)
		{
			End();
		}
	}

	/// <summary>
	/// Removes the clone of that id (another player's game removed it).
	/// </summary>
	public void DestroyShadowClone(int bodyId)
	{
		for (int i = funnels.Count - 1; i >= 0; i--)
		{
			ShadowCloneFunnel funnel = funnels[i];
			if (funnel != null && funnel.id == bodyId)
			{
				funnels.RemoveAt(i);
				Destroy(funnel.gameObject);
			}
		}
	}

	protected void DestroyAll()
	{
		foreach (ShadowCloneFunnel funnel in funnels)
		{
			if (funnel != null)
			{
				Destroy(funnel.gameObject);
			}
		}
		funnels.Clear();
	}

	protected override void OnDestroy()
	{
		DestroyAll();
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
