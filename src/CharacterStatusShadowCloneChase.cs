using UnityEngine;

/// <summary>
/// 追尾影分身: circling clones that each launch themselves as the chasing bullet num2 at an opponent
/// that comes near.
/// </summary>
public class CharacterStatusShadowCloneChase : CharacterStatusShadowCloneRound
{
	protected override Refer.Status RoundStatus { get { return Refer.Status.ShadowCloneChase; } }

	protected override bool IsChaseBody { get { return true; } }

	protected override int GetChaseBulletId()
	{
		return hit != null ? hit.num2 : 0;
	}

	protected override int GetBodyCount(AttackTable.HitData hit)
	{
		return hit.num1 > 0 ? hit.num1 : 2;
	}

	protected override float GetRadius(AttackTable.HitData hit)
	{
		// num2 is the bullet here, so the circle keeps its default radius.
		return 1.5f;
	}
}
