/*
 * Turns the owner into a turret for the status duration. A field effect follows the owner, and on
 * each effect tick on the side that owns the character, a timer fires a bullet at the nearest
 * opponent in range. Setup removes any earlier field, reads the range and interval and restarts
 * the timer; OnDestroy removes the field effect.
 */
using UnityEngine;

/// <summary>
/// Bullet field: a field (num0) set around the owner shoots the bullet num2 at the nearest opponent
/// inside its range (value in hundredths) every interval (num1 in milliseconds, 1 s by default).
/// </summary>
public class CharacterStatusShootBulletField : CharacterStatus
{
	const float BULLET_SPEED = 10f;

	EffectController fieldEffect;
	float range;
	float interval;
	float intervalTimer;

	public void SetSkillId(int skillId)
	{
		this.skillId = skillId;
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		DestroyField();
		base.Setup(owner, hit, -1, skillId);
		statusId = (int)Refer.Status.ShootBulletField;
		// value is in hundredths: 800 gives 8 units, and 0 or less uses 5.
		range = hit.value > 0 ? hit.value * 0.01f : 5f;
		// num1 is in milliseconds: 500 gives 0.5 s, and 0 or less uses 1 s.
		interval = hit.num1 > 0 ? hit.num1 * 0.001f : 1f;
		intervalTimer = 0f;
		if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
		{
			fieldEffect = Singleton<EffectManager>.I.Create(hit.num0, owner.transform);
			if (fieldEffect != null)
			{
				// Parented to the owner so that the field moves with it.
				fieldEffect.Parent = owner.transform;
				fieldEffect.LocalPosition = Vector3.zero;
			}
		}
	}

	protected override void OnAlwaysEffect()
	{
		// Only the side that owns the character shoots; the bullets reach the others as shots.
		if (!owner.IsOriginal && !owner.IsStandalone)
		{
			return;
		}
		intervalTimer += owner.DeltaTime3D;
		if (intervalTimer < interval)
		{
			return;
		}
		// Reset to zero rather than reduced by the interval, so leftover time is dropped; a tick
		// with no target still uses up a whole interval.
		intervalTimer = 0f;
		Character target = FindTarget();
		if (target == null)
		{
			return;
		}
		// Fired from one unit above the owner toward the target's weak point.
		Vector3 from = owner.myTransform.position + Vector3.up;
		Vector3 to = target.GetWeakPointTransform(null).position;
		BulletController bullet = owner.Shoot(hit, hit.num2, BULLET_SPEED, from, Util.LookRotation(to - from), owner.AttackValue, owner.Hit, null);
		if (bullet != null)
		{
			bullet.SkillId = skillId;
			if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
			{
				// The muzzle effect is the id after the field effect and faces the same way as the
				// bullet.
				Singleton<EffectManager>.I.Create(hit.num0 + 1, from, bullet.myTransform.rotation);
			}
		}
	}

	Character FindTarget()
	{
		Character nearest = null;
		// Starting from range squared makes range the cutoff; each closer match lowers the bound,
		// so the nearest opponent wins, measured flat.
		float nearestSqr = range * range;
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (chara == null || chara.IsDead() || chara.TeamID == owner.TeamID)
			{
				continue;
			}
			Vector3 diff = chara.GetWeakPointTransform(null).position - owner.myTransform.position;
			diff.y = 0f;
			if (diff.sqrMagnitude <= nearestSqr)
			{
				nearestSqr = diff.sqrMagnitude;
				nearest = chara;
			}
		}
		return nearest;
	}

	void DestroyField()
	{
		if (fieldEffect != null)
		{
			if (Singleton<EffectManager>.IsValid())
			{
				Singleton<EffectManager>.I.Destroy(fieldEffect, true);
			}
			fieldEffect = null;
		}
	}

	protected override void OnDestroy()
	{
		DestroyField();
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
