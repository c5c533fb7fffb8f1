/*
 * Runs a set of clone bodies that orbit the owner, updates their positions on each tick and, on
 * the side that runs the character, checks them against opponents. Setup clears old bodies and
 * reads the effect, radius and count. It takes its damage hit from the next row of the same
 * attack, then spaces the bodies evenly around the circle. On contact a body either deals
 * box-collision damage and bursts or, in chasing subclasses, fires a bullet. Either way
 * DestroyMine removes it, tells the other players and ends the status when none remain; subclasses
 * tune the behaviour through the virtual members.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 周回影分身: num1 clones (3 by default) circle the owner at a radius of num2 hundredths (1.5 by
/// default). A clone that touches an opponent bursts on it with the damage row that follows this
/// hit (effect num0+1) and is gone; the status ends with the last clone. Chasing kinds instead
/// launch a clone as a bullet at an opponent that comes near.
/// </summary>
public class CharacterStatusShadowCloneRound : CharacterStatus
{
	/// <summary>
	/// One clone; id is its index from Setup and is what crush packets use to find it.
	/// </summary>
	protected class Body
	{
		public int id;
		public GameObject gameObject;
		public EffectController effect;
		public float angle;
		public int bulletId;
	}

	/// <summary>
	/// Degrees per second, so one full orbit takes 2 s.
	/// </summary>
	const float ROTATE_SPEED = 180f;
	/// <summary>
	/// Added to the target's weak point radius for both the contact and burst checks.
	/// </summary>
	const float TOUCH_RADIUS = 0.5f;
	const float CHASE_RADIUS = 5f;
	const float BULLET_SPEED = 10f;

	protected readonly List<Body> bodies = new List<Body>();
	protected int bodyEffectId;
	protected float radius;
	/// <summary>
	/// The row after this hit in the same attack, or this hit itself when there is no next row.
	/// </summary>
	protected AttackTable.HitData damageHit;

	protected virtual Refer.Status RoundStatus { get { return Refer.Status.ShadowCloneRound; } }

	/// <summary>
	/// Whether the clones are launched at opponents as bullets instead of bursting on contact.
	/// </summary>
	protected virtual bool IsChaseBody { get { return false; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		DestroyAllBodies();
		base.Setup(owner, hit, -1);
		statusId = (int)RoundStatus;
		bodyEffectId = hit.num0;
		radius = GetRadius(hit);
		damageHit = GetNextHit(hit, 1);
		if (damageHit == null)
		{
			damageHit = hit;
		}
		int count = GetBodyCount(hit);
		for (int i = 0; i < count; i++)
		{
			// Even spacing: 3 bodies start at 0, 120 and 240 degrees.
			CreateBody(i, 360f * i / count, GetBodyBulletId(hit, i));
		}
	}

	protected virtual float GetRadius(AttackTable.HitData hit)
	{
		// num2 is in hundredths: 250 gives 2.5.
		return hit.num2 > 0 ? hit.num2 * 0.01f : 1.5f;
	}

	protected virtual int GetBodyCount(AttackTable.HitData hit)
	{
		return hit.num1 > 0 ? hit.num1 : 3;
	}

	protected virtual int GetBodyBulletId(AttackTable.HitData hit, int index)
	{
		return 0;
	}

	protected static AttackTable.HitData GetNextHit(AttackTable.HitData hit, int offset)
	{
		if (!AttackTable.Datas.ContainsKey(hit.attackId))
		{
			return null;
		}
		List<AttackTable.HitData> hits = AttackTable.Datas[hit.attackId].hitDatas;
		// orderId is the hit's position in hitDatas, so offset 1 is the next row; an index past
		// the end gives null.
		int index = hit.orderId + offset;
		return index < hits.Count ? hits[index] : null;
	}

	void CreateBody(int id, float angle, int bulletId)
	{
		Body body = new Body();
		body.id = id;
		body.angle = angle;
		body.bulletId = bulletId;
		if (bodyEffectId > 0 && Singleton<EffectManager>.IsValid())
		{
			body.effect = Singleton<EffectManager>.I.Create(bodyEffectId, owner.transform);
		}
		if (body.effect != null)
		{
			// Not managed and not auto-destroyed, so the effect's lifetime is left to this status,
			// which destroys it in DestroyMine or DestroyAllBodies.
			body.effect.isManaged = false;
			body.effect.IsAutoDestroy = false;
			body.gameObject = body.effect.gameObject;
		}
		else
		{
			body.gameObject = new GameObject("ShadowCloneBody" + id);
		}
		bodies.Add(body);
		PlaceBody(body);
	}

	void PlaceBody(Body body)
	{
		// Angle 0 points along world forward, and the one-unit lift raises the clone above the
		// owner's feet.
		Vector3 offset = Quaternion.Euler(0f, body.angle, 0f) * Vector3.forward * radius;
		body.gameObject.transform.position = owner.myTransform.position + offset + Vector3.up;
	}

	protected override void OnAlwaysEffect()
	{
		float deltaTime = owner.DeltaTime3D;
		// Runs backwards so removals do not skip entries; bodies whose object is gone are dropped.
		for (int i = bodies.Count - 1; i >= 0; i--)
		{
			Body body = bodies[i];
			if (body.gameObject == null)
			{
				bodies.RemoveAt(i);
				continue;
			}
			body.angle = Mathf.Repeat(body.angle + ROTATE_SPEED * deltaTime, 360f);
			PlaceBody(body);
		}

		// Contacts are judged where the character is run; the others follow the crush packets.
		if (!owner.IsOriginal && !owner.IsStandalone)
		{
			return;
		}
		// Backwards because DestroyMine removes from the list inside the loop; the extra bounds
		// check covers the list shrinking by more than one entry during a pass.
		for (int i = bodies.Count - 1; i >= 0 && i < bodies.Count; i--)
		{
			Body body = bodies[i];
			// Chasing bodies look out to 5 units and the others only to 0.5, each plus the
			// target's weak point radius.
			Character target = FindOpponent(body.gameObject.transform.position, IsChaseBody ? CHASE_RADIUS : TOUCH_RADIUS);
			if (target == null)
			{
				continue;
			}
			if (IsChaseBody)
			{
				LaunchBody(body, target);
				// A launched body is removed without the burst effect.
				DestroyMine(body.id, false, true, false);
			}
			else
			{
				HurtAround(body.gameObject.transform.position);
				DestroyMine(body.id, true, false, false);
			}
		}
	}

	Character FindOpponent(Vector3 position, float searchRadius)
	{
		if (!Singleton<CharacterManager>.IsValid())
		{
			return null;
		}
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara.IsDead() || chara.TeamID == owner.TeamID)
			{
				continue;
			}
			// Distance is measured flat, ignoring height, and the first match in list order is
			// returned rather than the nearest.
			Vector3 diff = chara.GetWeakPointTransform(null).position - position;
			diff.y = 0f;
			float r = searchRadius + chara.GetWeakPointRadius();
			if (diff.sqrMagnitude <= r * r)
			{
				return chara;
			}
		}
		return null;
	}

	void HurtAround(Vector3 position)
	{
		if (damageHit == null || !AttackTable.Datas.ContainsKey(damageHit.attackId))
		{
			return;
		}
		AttackTable.Data data = AttackTable.Datas[damageHit.attackId];
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara.IsDead() || chara.TeamID == owner.TeamID)
			{
				continue;
			}
			Vector3 diff = chara.GetWeakPointTransform(null).position - position;
			diff.y = 0f;
			float r = TOUCH_RADIUS + chara.GetWeakPointRadius();
			if (diff.sqrMagnitude > r * r)
			{
				continue;
			}
			// One collision is made for each opponent in range, so a single burst can hurt several
			// opponents.
			AttackCollision ac = AttackCollision.CreateAttackBoxCollision(owner, owner.gameObject, data, damageHit.orderId, Vector3.zero, Vector3.zero, string.Empty, 0.1f);
			if (ac != null)
			{
				ac.skillId = skillId;
				chara.BeHurt(chara.GetWeakPointTransform(null).gameObject, ac);
			}
		}
	}

	void LaunchBody(Body body, Character target)
	{
		// The body's own bullet id wins, and 0 falls back to GetChaseBulletId; with neither,
		// nothing is shot, but the caller still removes the body.
		int bulletId = body.bulletId > 0 ? body.bulletId : GetChaseBulletId();
		if (bulletId <= 0 || damageHit == null)
		{
			return;
		}
		Vector3 from = body.gameObject.transform.position;
		Vector3 to = target.GetWeakPointTransform(null).position;
		BulletController bullet = owner.Shoot(damageHit, bulletId, BULLET_SPEED, from, Util.LookRotation(to - from), owner.AttackValue, owner.Hit, null);
		if (bullet != null)
		{
			bullet.SkillId = skillId;
		}
	}

	protected virtual int GetChaseBulletId()
	{
		return 0;
	}

	/// <summary>
	/// Removes one clone: a burst plays the crush effect. Local removals are reported to the other
	/// players; isPacket marks a removal that came from them.
	/// </summary>
	public void DestroyMine(int bodyId, bool isBurst, bool isChase, bool isPacket)
	{
		Body body = bodies.Find(b => b.id == bodyId);
		// Unknown ids return at once, so a packet for a body that is already gone does nothing.
		if (body == null)
		{
			return;
		}
		bodies.Remove(body);
		if (body.gameObject != null)
		{
			if (isBurst && bodyEffectId > 0 && Singleton<EffectManager>.IsValid())
			{
				// The burst effect is the id after the body effect.
				Singleton<EffectManager>.I.Create(bodyEffectId + 1, body.gameObject.transform.position, body.gameObject.transform.rotation);
			}
			Destroy(body.gameObject);
		}
		// Only removals caused locally on the original owner are broadcast, so received packets
		// are not echoed back.
		if (!isPacket && CoopManager.IsSynchronize && owner.IsOriginal)
		{
			Coop_Model_ShadowCloneRoundCrush model = new Coop_Model_ShadowCloneRoundCrush();
			model.bodyId = bodyId;
			model.isBurst = isBurst;
			model.isChase = isChase;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(owner);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model);
		}
		if (bodies.Count == 0)
		{
			End();
		}
	}

	void DestroyAllBodies()
	{
		foreach (Body body in bodies)
		{
			if (body.gameObject != null)
			{
				Destroy(body.gameObject);
			}
		}
		bodies.Clear();
	}

	protected override void OnDestroy()
	{
		DestroyAllBodies();
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
