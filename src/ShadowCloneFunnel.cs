using UnityEngine;

/// <summary>
/// 分身ファンネル: one clone that floats beside its owner (effect effectId at effectPosition from
/// the owner) and shoots its bullet at the owner's target when told to attack. It is gone with its
/// owner; the original reports its removal to the other players.
/// </summary>
public class ShadowCloneFunnel : MonoBehaviour
{
	const float BULLET_SPEED = 10f;

	public int id;
	public Character owner;
	public int effectId;
	public Vector3 effectPosition;
	public EffectController effectController;

	protected bool setupFlag;
	protected int bulletId;
	protected AttackTable.HitData hit;

	public void Setup(int id, Character owner, int effectId, Vector3 effectPosition, int bulletId, AttackTable.HitData hit)
	{
		this.id = id;
		this.owner = owner;
		this.effectId = effectId;
		this.effectPosition = effectPosition;
		this.bulletId = bulletId;
		this.hit = hit;
		setupFlag = true;
		SetupFunnel();
	}

	/// <summary>
	/// Puts the clone's effect at its place beside the owner.
	/// </summary>
	protected virtual void SetupFunnel()
	{
		if (effectController == null && effectId > 0 && Singleton<EffectManager>.IsValid())
		{
			effectController = Singleton<EffectManager>.I.Create(effectId, owner.transform);
		}
		if (effectController == null)
		{
			GameObject body = new GameObject("ShadowCloneFunnel" + id);
			effectController = body.AddComponent<EffectController>();
		}
		effectController.isManaged = false;
		effectController.IsAutoDestroy = false;
		effectController.Parent = owner.transform;
		effectController.LocalPosition = effectPosition;
		effectController.LocalRotation = Quaternion.identity;
	}

	protected virtual void Update()
	{
		if (!setupFlag)
		{
			return;
		}
		if (owner == null || owner.IsDead())
		{
			Destroy(this);
		}
	}

	/// <summary>
	/// Shoots the clone's bullet at the owner's target, or straight ahead without one.
	/// </summary>
	public virtual void Attack(int skillId, CharacterStateAction.SKILL_TYPE skillType)
	{
		if (!setupFlag || bulletId <= 0 || hit == null || effectController == null)
		{
			return;
		}
		Transform from = effectController.myTransform;
		Quaternion rotation = owner.myTransform.rotation;
		if (owner.TargetObject != null)
		{
			rotation = Util.LookRotation(owner.TargetObject.GetWeakPointTransform(owner).position - from.position);
		}
		BulletController bullet = owner.Shoot(hit, bulletId, BULLET_SPEED, from.position, rotation, owner.AttackValue, owner.Hit, null);
		if (bullet != null)
		{
			bullet.SkillId = skillId;
		}
	}

	protected virtual void OnDestroy()
	{
		if (effectController != null)
		{
			Destroy(effectController.gameObject);
			effectController = null;
		}
		if (setupFlag && owner != null && CoopManager.IsSynchronize && owner.IsOriginal)
		{
			Coop_Model_ShadowCloneFunnelCrush model = new Coop_Model_ShadowCloneFunnelCrush();
			model.bodyId = id;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(owner);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast(model);
		}
	}
}
