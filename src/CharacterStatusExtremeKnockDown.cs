using UnityEngine;

/// <summary>
/// 超ダウン: keeps the owner down for Num1 seconds (3 by default); it cannot get up or act
/// meanwhile.
/// </summary>
public class CharacterStatusExtremeKnockDown : CharacterStatus
{
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, (StageObject)null);
	}

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		Setup(owner, hit, -1);
		statusId = (int)Refer.Status.ExtremeKnockDown;
		timer *= (1f + badStatusTimeUpRate);
	}

	protected override float GetDefaultTime()
	{
		return 3f;
	}

	protected override void OnAlwaysEffect()
	{
		IState state = owner.StateContext.CurrentState;
		if (state != null && state.GetID() == (int)Character.StateID.Move)
		{
			owner.Idle(false);
		}
	}
}
