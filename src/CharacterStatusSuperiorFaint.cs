using UnityEngine;

/// <summary>
/// 上位気絶: the owner is knocked senseless; it cannot move or act until the status ends.
/// </summary>
public class CharacterStatusSuperiorFaint : CharacterStatus
{
	const int SUPERIOR_FAINT_EFFECT_ID = 7627;

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker)
	{
		SetBadStatusTimeUpRate(owner, attacker);
		Setup(owner, hit);
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, SUPERIOR_FAINT_EFFECT_ID);
		statusId = (int)Refer.Status.SuperiorFaint;
		timer *= (1f + badStatusTimeUpRate);
		owner.Idle(false);
	}

	protected override float GetEffectTime()
	{
		return GetEffectTime(false);
	}

	protected override void OnAlwaysEffect()
	{
		// Any action or move the owner starts while senseless is cut back to idle.
		IState state = owner.StateContext.CurrentState;
		if (state != null && state.GetID() != (int)Character.StateID.Idle && !owner.IsDead())
		{
			owner.Idle(false);
		}
	}
}
