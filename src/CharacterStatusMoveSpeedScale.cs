using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes the owner's move speed to Num0 percent (for example 150 runs half again as fast) for
/// Num1 seconds.
/// </summary>
public class CharacterStatusMoveSpeedScale : CharacterStatus
{
	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> set)
	{
		if (0 < hitInfo.num2)
		{
			set.Add(hitInfo.num2);
		}
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num2);
		statusId = (int)Refer.Status.MoveSpeedScale;
	}

	/// <summary>
	/// Offset from normal speed, e.g. 150 gives 0.5.
	/// </summary>
	public override float GetRate()
	{
		return hit != null && hit.Num0 > 0f ? hit.Num0 * 0.01f - 1f : 0f;
	}

	public override bool IsBad()
	{
		return GetRate() < 0f;
	}
}
