using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 射撃レベルアップ(変化): a shot level up whose every level has its own look (num0 + level).
/// </summary>
public class CharacterStatusShootVarietyBulletLevelUp : CharacterStatusShootBulletLevelUp
{
	/// <summary>
	/// The effects of every level.
	/// </summary>
	public static void GetEffectIdsAll(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> set)
	{
		if (0 < hitInfo.num0)
		{
			set.Add(hitInfo.num0);
		}
		int max = hitInfo.num1 > 0 ? hitInfo.num1 : 3;
		for (int i = 1; i <= max; i++)
		{
			set.Add(hitInfo.num0 + i);
		}
	}

	protected override Refer.Status LevelStatus { get { return Refer.Status.ShootVarietyBulletLevelup; } }
}
