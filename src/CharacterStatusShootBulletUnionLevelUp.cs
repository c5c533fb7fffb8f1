using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 射撃レベルアップ(合体): a shot level up whose every level also sends out the bullet of its row
/// (the num1 rows after this hit, num0 each) at the owner's target.
/// </summary>
public class CharacterStatusShootBulletUnionLevelUp : CharacterStatusShootBulletLevelUp
{
	const float BULLET_SPEED = 10f;

	public static int[] GetProjectileWeaponIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<QuestGenerateModel.Attack.HitInfo> hits)
	{
		List<int> ids = new List<int>();
		int count = hitInfo.num1 > 0 ? hitInfo.num1 : 3;
		for (int i = 1; i <= count; i++)
		{
			int orderId = hitInfo.orderId + i;
			QuestGenerateModel.Attack.HitInfo row = hits.Find(h => h.orderId == orderId);
			if (row != null && row.num0 > 0)
			{
				ids.Add(row.num0);
			}
		}
		return ids.ToArray();
	}

	protected override Refer.Status LevelStatus { get { return Refer.Status.ShootBulletUnionLevelup; } }

	protected override void ApplyLevel()
	{
		base.ApplyLevel();
		if (level <= 0 || owner.TargetObject == null || (!owner.IsOriginal && !owner.IsStandalone))
		{
			return;
		}
		if (!AttackTable.Datas.ContainsKey(hit.attackId))
		{
			return;
		}
		var rows = AttackTable.Datas[hit.attackId].hitDatas;
		int order = hit.orderId + level;
		if (order >= rows.Count || rows[order].num0 <= 0)
		{
			return;
		}
		Vector3 from = owner.myTransform.position + Vector3.up;
		Vector3 to = owner.TargetObject.GetWeakPointTransform(owner).position;
		owner.Shoot(rows[order], rows[order].num0, BULLET_SPEED, from, Util.LookRotation(to - from), owner.AttackValue, owner.Hit, null);
	}
}
