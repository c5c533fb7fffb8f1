using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 影分身: num1 clones (2 by default, effect num0) stand at the owner's sides. Whenever the owner's
/// attack hits, each clone shoots the bullet num2 at the same target. A clone is crushed by the
/// stage or by an opponent or its attack once its guarantee time (statVal1 milliseconds) is over;
/// the status ends with the last clone.
/// </summary>
public class CharacterStatusShadowClone : CharacterStatus
{
	const float BULLET_SPEED = 10f;
	const float SIDE_DISTANCE = 1.2f;

	readonly List<ShadowClone> clones = new List<ShadowClone>();

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		DestroyAll();
		base.Setup(owner, hit, -1, owner.GetCurrentSkillId());
		statusId = (int)Refer.Status.ShadowClone;
		int count = hit.num1 > 0 ? hit.num1 : 2;
		float guaranteeTime = hit.statVal1 * 0.001f;
		for (int i = 0; i < count; i++)
		{
			clones.Add(CreateClone(i, count, guaranteeTime));
		}
	}

	ShadowClone CreateClone(int id, int count, float guaranteeTime)
	{
		EffectController effect = null;
		if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
		{
			effect = Singleton<EffectManager>.I.Create(hit.num0, owner.transform);
		}
		GameObject body = new GameObject("ShadowClone" + id);
		body.transform.parent = owner.transform;
		// Clones stand alternately right and left, further out in pairs.
		float side = (id % 2 == 0 ? 1f : -1f) * SIDE_DISTANCE * (id / 2 + 1);
		body.transform.localPosition = new Vector3(side, 0f, -0.5f);
		body.transform.localRotation = Quaternion.identity;
		if (effect != null)
		{
			effect.isManaged = false;
			effect.IsAutoDestroy = false;
			effect.Parent = body.transform;
			effect.LocalPosition = Vector3.zero;
		}
		SphereCollider sphere = body.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 0.5f;
		Rigidbody rigidbody = body.AddComponent<Rigidbody>();
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		body.layer = owner.gameObject.layer;

		ShadowClone clone = body.AddComponent<ShadowClone>();
		clone.owner = owner;
		clone.id = id;
		clone.effectController = effect;
		clone.Setup(guaranteeTime);
		return clone;
	}

	protected override void OnAlwaysEffect()
	{
		clones.RemoveAll(c => c == null);
		if (clones.Count == 0)
		{
			End();
		}
	}

	/// <summary>
	/// Each clone shoots at what the owner's own attack hit (not at what a shot hit).
	/// </summary>
	public override void OnHitAttack(StageObject other, DamageData damage)
	{
		if (other == null || hit == null || hit.num2 <= 0 || (damage != null && damage.IsProjectileWeapon) || owner.IsPuppet || owner.IsMirror)
		{
			return;
		}
		AttackTable.HitData shotHit = GetShotHit(hit);
		Vector3 to = other.GetWeakPointTransform(owner).position;
		foreach (ShadowClone clone in clones)
		{
			if (clone == null)
			{
				continue;
			}
			Transform from = clone.shootTransform != null ? clone.shootTransform : clone.transform;
			BulletController bullet = owner.Shoot(shotHit, hit.num2, BULLET_SPEED, from.position, Util.LookRotation(to - from.position), owner.AttackValue, owner.Hit, null);
			if (bullet != null)
			{
				bullet.SkillId = skillId;
			}
		}
	}

	static AttackTable.HitData GetShotHit(AttackTable.HitData hit)
	{
		if (AttackTable.Datas.ContainsKey(hit.attackId))
		{
			List<AttackTable.HitData> hits = AttackTable.Datas[hit.attackId].hitDatas;
			if (hit.orderId + 1 < hits.Count)
			{
				return hits[hit.orderId + 1];
			}
		}
		return hit;
	}

	/// <summary>
	/// Removes the clone of that id (another player crushed it).
	/// </summary>
	public void DestroyShadowClone(int bodyId)
	{
		for (int i = clones.Count - 1; i >= 0; i--)
		{
			ShadowClone clone = clones[i];
			if (clone != null && clone.id == bodyId)
			{
				clones.RemoveAt(i);
				Destroy(clone.gameObject);
			}
		}
	}

	void DestroyAll()
	{
		foreach (ShadowClone clone in clones)
		{
			if (clone != null)
			{
				Destroy(clone.gameObject);
			}
		}
		clones.Clear();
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
