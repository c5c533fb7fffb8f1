using UnityEngine;

/// <summary>
/// スタンド: a clone (effect effectId) that stands behind its owner's shoulder and fires the
/// bullets of the row after its hit (num0 and num1) at the owner's target while the owner attacks,
/// once per interval (the row's value in milliseconds, 1 s by default).
/// </summary>
public class ShadowCloneOrbStand : MonoBehaviour
{
	const float BULLET_SPEED = 10f;
	static readonly Vector3 STAND_POSITION = new Vector3(0.6f, 1.6f, -0.6f);

	protected int id;
	protected Character owner;
	protected int effectId;
	protected int finishEffectId;
	protected AttackTable.HitData hit;
	protected AttackTable.HitData bulletHit;

	protected EffectController standEffectController;
	protected BulletController bulletControllerOne;
	protected BulletController bulletControllerTwo;

	/// <summary>
	/// Set while an attack waits out its interval.
	/// </summary>
	protected bool attackFlag;

	/// <summary>
	/// Set while the owner flies by cannon; the stand does not attack then.
	/// </summary>
	public bool isCannonWarp;

	protected float attackInterval = 1f;
	protected float attackTimer;

	public virtual void Setup(int id, Character owner, int effectId, int finishEffectId, AttackTable.HitData hit)
	{
		this.id = id;
		this.owner = owner;
		this.effectId = effectId;
		this.finishEffectId = finishEffectId;
		this.hit = hit;
		bulletHit = hit;
		if (AttackTable.Datas.ContainsKey(hit.attackId))
		{
			var hits = AttackTable.Datas[hit.attackId].hitDatas;
			if (hit.orderId + 1 < hits.Count)
			{
				bulletHit = hits[hit.orderId + 1];
			}
		}
		attackInterval = bulletHit.value > 0 ? bulletHit.value * 0.001f : 1f;
		attackFlag = false;
		attackTimer = 0f;

		if (standEffectController == null && effectId > 0 && Singleton<EffectManager>.IsValid())
		{
			standEffectController = Singleton<EffectManager>.I.Create(effectId, owner.transform);
		}
		if (standEffectController != null)
		{
			standEffectController.isManaged = false;
			standEffectController.IsAutoDestroy = false;
			standEffectController.Parent = owner.transform;
			standEffectController.LocalPosition = STAND_POSITION;
			standEffectController.LocalRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Fires the stand's bullets, unless it is waiting or cannot attack now.
	/// </summary>
	public virtual void PlayAttack(CharacterStateAction.SKILL_TYPE skillType = CharacterStateAction.SKILL_TYPE.NONE)
	{
		if (attackFlag || isCannonWarp || IsInValidOrbAttack())
		{
			return;
		}
		attackFlag = true;
		attackTimer = 0f;

		Transform from = standEffectController != null ? standEffectController.myTransform : owner.myTransform;
		Quaternion rotation = from.rotation;
		if (owner.TargetObject != null)
		{
			rotation = Util.LookRotation(owner.TargetObject.GetWeakPointPosition(owner) - from.position);
		}
		bulletControllerOne = Fire(bulletHit.num0, from.position, rotation);
		bulletControllerTwo = Fire(bulletHit.num1, from.position, rotation);

		if (CoopManager.IsSynchronize && owner.IsOriginal)
		{
			Coop_Model_ShadowCloneStandCrush model = new Coop_Model_ShadowCloneStandCrush();
			model.type = Coop_Model_ShadowCloneStandCrush.Type.Attack;
			model.bodyId = id;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(owner);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model);
		}
	}

	BulletController Fire(int bulletId, Vector3 position, Quaternion rotation)
	{
		if (bulletId <= 0)
		{
			return null;
		}
		return owner.Shoot(bulletHit, bulletId, BULLET_SPEED, position, rotation, owner.AttackValue, owner.Hit, null);
	}

	protected virtual void Update()
	{
		if (owner == null || owner.IsDead())
		{
			RemoveStand();
			return;
		}
		if (attackFlag)
		{
			attackTimer += owner.DeltaTime3D;
			if (attackTimer >= attackInterval)
			{
				attackFlag = false;
			}
			return;
		}
		if (IsNowCombo() && (owner.IsOriginal || owner.IsStandalone))
		{
			PlayAttack();
		}
	}

	/// <summary>
	/// The stand cannot attack without a target.
	/// </summary>
	protected virtual bool IsInValidOrbAttack()
	{
		return owner.TargetObject == null;
	}

	/// <summary>
	/// Whether the owner is attacking, which the stand joins.
	/// </summary>
	protected virtual bool IsNowCombo()
	{
		return owner.StateContext.CurrentState is CharacterStateAction;
	}

	protected virtual void RemoveStand()
	{
		if (owner != null)
		{
			owner.RemoveStatus(Refer.Status.ShadowCloneOrbStand);
		}
		Destroy(this);
	}

	public void OnStartCannonWarp()
	{
		isCannonWarp = true;
	}

	public void OnCompleteCannonWarp()
	{
		isCannonWarp = false;
	}

	protected virtual void OnDestroy()
	{
		if (standEffectController != null)
		{
			if (finishEffectId > 0 && Singleton<EffectManager>.IsValid())
			{
				Singleton<EffectManager>.I.Create(finishEffectId, standEffectController.myTransform.position, standEffectController.myTransform.rotation);
			}
			Destroy(standEffectController.gameObject);
			standEffectController = null;
		}
	}
}
