using UnityEngine;

/// <summary>
/// 挑発: the owner draws every enemy's attention (Character.IsHighHateTarget) for Num1 seconds.
/// </summary>
public class CharacterStatusForceTarget : CharacterStatus
{
	const int FORCE_TARGET_EFFECT_ID = 1030;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, FORCE_TARGET_EFFECT_ID);
		statusId = (int)Refer.Status.ForceTarget;
	}

	public override bool IsBad()
	{
		return false;
	}
}
