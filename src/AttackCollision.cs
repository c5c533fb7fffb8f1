using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A hit box opened by an attack: it carries the attacker's attack and one hit of the attack
/// table, stays for its life time, and each fixed step (the engine's physics, which stop with time) hands itself to
/// each character whose weak point it reaches (once per character) through Character.BeHurt, which applies the hit.
/// </summary>
public class AttackCollision : MonoBehaviour
{
	/// <summary>The attacker's side of a hit: attack values and rates at the moment the box opened.</summary>
	public class Attack
	{
		public int AttackValue;
		public int Hit;
		public float CriticalRate;
		public Refer.ElementType Element;
		public int ElementAttackValue;
		public Refer.WeaponAttribute WeaponAttribute;
		public bool IsProjectileWeapon;
		public bool IsLongRange;
		public int SkillId = -1;
		public bool IsStatusOnly;
		public bool IsIgnoreDamage;
		public bool IsSurehit;
		public float ActionUpRateToTheEnd;
		public float SkillDamageUpRate;
		public float SoulBoostDamageUpRate;
		public float RejectBurstDamageUpRate;
		public int ChainDamageNum;
		public int UsedSpBySkill;

		/// <summary>The attack of a character as it stands now.</summary>
		public static Attack Create(StageObject attacker)
		{
			Attack attack = new Attack();
			if (attacker == null)
			{
				return attack;
			}
			attack.AttackValue = attacker.AttackValue;
			attack.Hit = attacker.Hit;
			Character chara = attacker as Character;
			if (chara != null)
			{
				attack.CriticalRate = chara.CriticalRate;
				if (chara.EquipWeapon != null)
				{
					attack.WeaponAttribute = chara.EquipWeapon.attribute;
					attack.Element = chara.EquipWeapon.element;
					attack.ElementAttackValue = chara.EquipWeapon.elementAttack;
					attack.IsLongRange = chara.EquipWeapon.type == Refer.WeaponType.Bow;
				}
			}
			return attack;
		}
	}

	public Attack attack = new Attack();
	public AttackTable.HitData hit;
	public int skillId
	{
		get { return attack.SkillId; }
		set { attack.SkillId = value; }
	}
	public bool isForcedCutSpAdd;
	public bool isStatusKnockBack = true;
	/// <summary>
	/// Whether the hit pushes away from the attacker (true) or from the collision itself (a bullet
	/// hovering beside its target pushes from where it is).
	/// </summary>
	public bool isBurstCenterAttacker = true;

	/// <summary>The point the hit pushes its victims away from.</summary>
	public Vector3 GetBurstCenter()
	{
		if (isBurstCenterAttacker && Attacker != null)
		{
			return Attacker.myTransform.position;
		}
		return transform.position;
	}
	public float lifeTime = 0.1f;
	public bool isDrawGizmo;
	public int HitEffectId = -1;

	public StageObject Attacker { get; private set; }

	/// <summary>The collision has an object of its own (it goes with it); one set on another object (a bullet) goes alone.</summary>
	private bool isOwnObject;
	private BoxCollider box;
	private CapsuleCollider capsule;
	private readonly List<StageObject> hitObjects = new List<StageObject>();

	private static AttackCollision Create(StageObject attacker, Transform parent, AttackTable.HitData hit, float lifeTime)
	{
		if (attacker == null || hit == null)
		{
			return null;
		}
		GameObject go = new GameObject("AttackCollision");
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		else
		{
			go.transform.position = attacker.myTransform.position;
			go.transform.rotation = attacker.myTransform.rotation;
		}
		AttackCollision ac = go.AddComponent<AttackCollision>();
		ac.isOwnObject = true;
		ac.Setup(attacker, hit, lifeTime);
		return ac;
	}

	/// <summary>Carries the attacker's attack (as it stands now) with the hit, for lifeTime seconds.</summary>
	public void Setup(StageObject attacker, AttackTable.HitData hit, float lifeTime)
	{
		Attacker = attacker;
		this.hit = hit;
		attack = Attack.Create(attacker);
		this.lifeTime = lifeTime;
	}

	private static Transform FindParent(StageObject owner, GameObject parent, string boneName)
	{
		Transform root = parent != null ? parent.transform : owner.myTransform;
		if (!string.IsNullOrEmpty(boneName))
		{
			Transform bone = StageObject.FindTransformInChildren(root, boneName);
			if (bone != null)
			{
				return bone;
			}
		}
		return root;
	}

	private static AttackTable.HitData FindHit(AttackTable.Data attack, int orderId)
	{
		if (attack == null)
		{
			return null;
		}
		for (int i = 0; i < attack.hitDatas.Count; i++)
		{
			if (attack.hitDatas[i].orderId == orderId)
			{
				return attack.hitDatas[i];
			}
		}
		return (orderId >= 0 && orderId < attack.hitDatas.Count) ? attack.hitDatas[orderId] : null;
	}

	private void SetupBox(Vector3 center, Vector3 size)
	{
		box = gameObject.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = center;
		box.size = size;
	}

	/// <summary>The box an action event opens for its hit of the attacker's current attack.</summary>
	public static AttackCollision CreateAttackBoxCollision(Character owner, AttackTable.Data attack, ActionObject.Hit eventHit)
	{
		if (owner == null || eventHit == null)
		{
			return null;
		}
		AttackCollision ac = Create(owner, FindParent(owner, null, eventHit.boneName), FindHit(attack, eventHit.hitId), eventHit.lifeTime);
		if (ac != null)
		{
			ac.SetupBox(eventHit.center, eventHit.size);
		}
		return ac;
	}

	/// <summary>A box for the hit whose order number hitId names (a number in text).</summary>
	public static AttackCollision CreateAttackBoxCollision(Character owner, AttackTable.Data attack, string hitId, Vector3 center, Vector3 size, string boneName, float lifeTime)
	{
		int orderId;
		if (owner == null || !int.TryParse(hitId, out orderId))
		{
			orderId = 0;
		}
		if (owner == null)
		{
			return null;
		}
		AttackCollision ac = Create(owner, FindParent(owner, null, boneName), FindHit(attack, orderId), lifeTime);
		if (ac != null)
		{
			ac.SetupBox(center, size);
		}
		return ac;
	}

	public static AttackCollision CreateAttackBoxCollision(StageObject owner, GameObject parent, AttackTable.Data attack, int orderId, Vector3 center, Vector3 size, string boneName = "", float lifeTime = 0.1f)
	{
		if (owner == null)
		{
			return null;
		}
		AttackCollision ac = Create(owner, FindParent(owner, parent, boneName), FindHit(attack, orderId), lifeTime);
		if (ac != null)
		{
			ac.SetupBox(center, size);
		}
		return ac;
	}

	public static AttackCollision CreateAttackBoxCollision(StageObject owner, GameObject parent, AttackTable.HitData hit, Vector3 center, Vector3 size, string boneName, float lifeTime)
	{
		if (owner == null)
		{
			return null;
		}
		AttackCollision ac = Create(owner, FindParent(owner, parent, boneName), hit, lifeTime);
		if (ac != null)
		{
			ac.SetupBox(center, size);
		}
		return ac;
	}

	/// <summary>A capsule along the given local axis ("x", "y" or "z") at the named dummy node.</summary>
	public static AttackCollision CreateAttackCapsuleCollision(Character owner, AttackTable.Data attack, string dummyName, Vector3 pivot, float radius, float height, string axis, float lifeTime)
	{
		if (owner == null)
		{
			return null;
		}
		AttackTable.HitData hit = attack != null && attack.hitDatas.Count > 0 ? attack.hitDatas[0] : null;
		AttackCollision ac = Create(owner, FindParent(owner, null, dummyName), hit, lifeTime);
		if (ac == null)
		{
			return null;
		}
		ac.capsule = ac.gameObject.AddComponent<CapsuleCollider>();
		ac.capsule.isTrigger = true;
		ac.capsule.center = pivot;
		ac.capsule.radius = radius;
		ac.capsule.height = height;
		if (axis == "x")
		{
			ac.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
		}
		else if (axis == "z")
		{
			ac.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		}
		return ac;
	}

	/// <summary>Whether the box reaches a sphere at position with the given radius.</summary>
	public bool IsOverlap(Vector3 position, float radius)
	{
		Collider collider = box != null ? (Collider)box : capsule;
		if (collider == null)
		{
			return false;
		}
		Bounds bounds = collider.bounds;
		if (bounds.size == Vector3.zero)
		{
			return false;
		}
		Vector3 closest = bounds.ClosestPoint(position);
		return (closest - position).sqrMagnitude <= radius * radius;
	}

	private void FixedUpdate()
	{
		if (Attacker == null || hit == null)
		{
			End();
			return;
		}
		if (Singleton<CharacterManager>.IsValid())
		{
			foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
			{
				if (chara == null || hitObjects.Contains(chara))
				{
					continue;
				}
				Transform weakPoint = chara.GetWeakPointTransform(Attacker);
				if (weakPoint == null || !IsOverlap(weakPoint.position, chara.GetWeakPointRadius()))
				{
					continue;
				}
				if (!chara.IsValidAttackRelationship(this))
				{
					continue;
				}
				hitObjects.Add(chara);
				chara.BeHurt(weakPoint.gameObject, this);
			}
		}
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0f)
		{
			End();
		}
	}

	private void End()
	{
		if (isOwnObject)
		{
			Destroy(gameObject);
		}
		else
		{
			Destroy(this);
		}
	}
}
