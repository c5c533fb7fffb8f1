using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 周回弾: bullets circling the owner, one for each of the num1 rows after this hit (each row's
/// num0 is its bullet). A bullet is shot at an opponent that comes near.
/// </summary>
public class CharacterStatusRoundBullet : CharacterStatusShadowCloneRound
{
	protected override Refer.Status RoundStatus { get { return Refer.Status.RoundBullet; } }

	protected override bool IsChaseBody { get { return true; } }

	/// <summary>
	/// The bullets of the rows after the hit, num1 of them (at least one).
	/// </summary>
	public static int[] GetProjectileWeaponIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<QuestGenerateModel.Attack.HitInfo> hits)
	{
		List<int> ids = new List<int>();
		int count = Mathf.Max(1, hitInfo.num1);
		for (int i = 1; i <= count; i++)
		{
			int orderId = hitInfo.orderId + i;
			QuestGenerateModel.Attack.HitInfo bulletHit = hits.Find(h => h.orderId == orderId);
			if (bulletHit != null && bulletHit.num0 > 0)
			{
				ids.Add(bulletHit.num0);
			}
		}
		return ids.ToArray();
	}

	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<QuestGenerateModel.Attack.HitInfo> hits, List<int> set)
	{
		if (0 < hitInfo.num0)
		{
			set.Add(hitInfo.num0);
			set.Add(hitInfo.num0 + 1);
		}
		foreach (int id in GetProjectileWeaponIds(hitInfo, hits))
		{
			var weapon = Singleton<ProjectileWeaponManager>.I.GetProjectileWeapon(id);
			if (weapon != null)
			{
				set.AddRange(weapon.GetEffectIds());
			}
		}
	}

	protected override float GetRadius(AttackTable.HitData hit)
	{
		return 1.5f;
	}

	protected override int GetBodyCount(AttackTable.HitData hit)
	{
		return Mathf.Max(1, hit.num1);
	}

	protected override int GetBodyBulletId(AttackTable.HitData hit, int index)
	{
		AttackTable.HitData bulletHit = GetNextHit(hit, index + 1);
		return bulletHit != null ? bulletHit.num0 : 0;
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit);
		// The damage of every bullet comes from the row after the bullet rows.
		AttackTable.HitData after = GetNextHit(hit, Mathf.Max(1, hit.num1) + 1);
		if (after != null)
		{
			damageHit = after;
		}
	}
}
