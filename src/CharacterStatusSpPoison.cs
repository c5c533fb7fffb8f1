/*
 * A bad status that drains the owner's SP at the base class's interval. Each tick calls
 * OnSlipAction, which deals statVal1 SP damage to the owner itself. Setup tints the owner and
 * lengthens the timer by badStatusTimeUpRate. The overloads that take an attacker compute that
 * rate first. On destroy the tint is removed, and an owner already idling is sent back to idle.
 */
using UnityEngine;

public class CharacterStatusSpPoison : CharacterStatusSpaceTimeEffectBase {

	[SerializeField] int damageValue;
	[SerializeField] int effectId = 833;
    [SerializeField] readonly Color statusColor = new Color(0, 120f/256f, 255f/256f, 1f);

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker) {
		// Must run before Setup, which reads badStatusTimeUpRate to scale the timer.
		SetBadStatusTimeUpRate(owner, attacker);

		this.Setup (owner, hit);
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, 833);
		this.statusId = (int)Refer.Status.SpPoison;

        owner.SetStatusColor (this, statusColor);

		// For example, a timer of 10 with a rate of 0.5 becomes 15.
		this.timer *= (1f + badStatusTimeUpRate );
	}

	protected override float GetEffectTime() {
		return GetEffectTime(false);
	}

	public void Setup(Character owner, AttackTable.HitData hit, int weaponParamStatVal1, StageObject attacker) {
		SetBadStatusTimeUpRate(owner, attacker);

		this.Setup(owner, hit, weaponParamStatVal1);
	}

	public override void Setup(Character owner, AttackTable.HitData hit, int weaponParamStatVal1) {
		// Uses the effectId field (833 by default) instead of the weapon value.
		base.Setup(owner, hit, effectId);
		this.statusId = (int)Refer.Status.SpPoison;
        owner.SetStatusColor (this, statusColor);

		this.timer *= (1f + badStatusTimeUpRate );
	}

	protected override void OnSlipAction()
	{
		// statVal1 is the amount of SP removed per tick.
		var spDamageData = new SpDamageData(hit.statVal1, true, Refer.AttackTarget.Myself, Vector3.zero);
		owner.SpDamage (spDamageData);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
            owner.RemoveStatusColor (this);

		//idleを登録する.
		IState currentState = owner.StateContext.CurrentState;
		// Only an owner already in Idle is sent to Idle again; other states are left alone.
		if (currentState != null && currentState.GetID () == (int)Character.StateType.Idle) {
			owner.Idle(false);
		}
	}
}
