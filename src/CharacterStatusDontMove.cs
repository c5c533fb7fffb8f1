/*
 * Keeps the owner from moving for the status duration by sending it to idle whenever it is in the
 * move state, both at setup and on every effect tick.
 */
using UnityEngine;

/// <summary>
/// 移動不可: the owner cannot walk or run; any move it starts is stopped at once.
/// </summary>
public class CharacterStatusDontMove : CharacterStatus
{
	public const int EffectId = 708;

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		// The attacker's bad-status time rate is set before the common Setup, which scales the
		// timer by it.
		SetBadStatusTimeUpRate(owner, attacker);
		Setup(owner, hit);
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, EffectId);
		statusId = (int)Refer.Status.DontMove;
		// A rate of 0.5 turns a 4 s timer into 6 s.
		timer *= (1f + badStatusTimeUpRate);
		StopMove();
	}

	protected override float GetEffectTime()
	{
		return GetEffectTime(false);
	}

	protected override void PlayEffect(int id)
	{
		PlayEffectGround(id);
	}

	protected override void OnAlwaysEffect()
	{
		StopMove();
	}

	void StopMove()
	{
		IState state = owner.StateContext.CurrentState;
		// Only the Move state is interrupted; every other state is left alone.
		if (state != null && state.GetID() == (int)Character.StateID.Move)
		{
			owner.Idle(false);
		}
	}
}
