using UnityEngine;

/// <summary>
/// Just-dodge attack buff: while it lasts, every just-dodge counter attack gains statVal1 more
/// shield points (Player adds GetSprUpValue).
/// </summary>
public class CharacterStatusCounterAttackBuff : CharacterStatus
{
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num2 > 0 ? hit.num2 : -1);
		statusId = (int)Refer.Status.CounterAttackBuff;
	}

	public int GetSprUpValue()
	{
		return hit != null ? hit.statVal1 : 0;
	}

	public override bool IsBad()
	{
		return false;
	}
}
