using UnityEngine;

/// <summary>
/// 溜め撃ち: the owner charges a shot while the status lasts (effect num0, num0+1 once full after
/// num2 milliseconds, 1.5 s by default). When the time is up the bullet num1 is fired at the
/// owner's target, its attack raised by statVal1 percent when fully charged.
/// </summary>
public class CharacterStatusShootBulletCharge : CharacterStatusTriggerEffect
{
	const float BULLET_SPEED = 12f;

	float chargeTimer;
	bool isFull;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)Refer.Status.ChargeShootBullet;
		chargeTimer = 0f;
		isFull = false;
	}

	float ChargeTime
	{
		get { return hit.num2 > 0 ? hit.num2 * 0.001f : 1.5f; }
	}

	protected override void OnAlwaysEffect()
	{
		if (isFull)
		{
			return;
		}
		chargeTimer += owner.DeltaTime3D;
		if (chargeTimer >= ChargeTime)
		{
			isFull = true;
			PlayTriggerEffect(owner.statusTransform);
			PlayTriggerSe();
		}
	}

	public override bool OnTimeupStatus()
	{
		Fire();
		return base.OnTimeupStatus();
	}

	void Fire()
	{
		if (hit.num1 <= 0 || (!owner.IsOriginal && !owner.IsStandalone))
		{
			return;
		}
		Vector3 from = owner.myTransform.position + Vector3.up;
		Quaternion rotation = owner.myTransform.rotation;
		if (owner.TargetObject != null)
		{
			rotation = Util.LookRotation(owner.TargetObject.GetWeakPointTransform(owner).position - from);
		}
		int attackValue = owner.AttackValue;
		if (isFull)
		{
			attackValue += Util.Ftoi(attackValue * hit.statVal1 * 0.01f);
		}
		BulletController bullet = owner.Shoot(hit, hit.num1, BULLET_SPEED, from, rotation, attackValue, owner.Hit, null);
		if (bullet != null)
		{
			bullet.SkillId = skillId;
		}
	}
}
