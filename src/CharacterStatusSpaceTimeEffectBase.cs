/*
 * Base class for statuses that act at a fixed interval. Update adds frame time to spaceTimer only
 * in the playing state. Once the timer reaches GetSpaceTime (2 by default), OnOverSpaceTime resets
 * it. Unless the coop checks return early, it then calls OnSlipAction when IsDamagedState allows.
 * The default slip action applies an empty DamageData to the owner.
 */
using UnityEngine;

public class CharacterStatusSpaceTimeEffectBase : CharacterStatus {

    protected float spaceTimer;

	public override void Setup(Character owner, AttackTable.HitData hit, int effectId) {
		base.Setup(owner, hit, effectId);
		// Starting at the full interval makes the first tick fire on the first playing frame.
		this.spaceTimer = GetSpaceTime();
	}

	protected override void Update() {
        if (StageManager.IsValid() && StageManager.I.StateContext.CurrentState as StageManagerStatePlaying == null) {
			return;
		}

        this.spaceTimer += TimeManager.I.DeltaTime3D;
		if(this.spaceTimer >= GetSpaceTime()) {
			OnOverSpaceTime();
		}

		// Runs after the interval check, and is skipped entirely outside the playing state.
		base.Update();
	}

	protected virtual void OnOverSpaceTime() {
        this.spaceTimer = 0f;

		if(CoopManager.IsValid() && CoopManager.I.IsCoop){
			if(owner.IsStandalone && !CoopManager.I.IsRoomOwner()) {
				return;
			}

			//共闘中はControllerなのでここから処理できない為
			if(owner.IsPuppet || owner.IsMirror) {
				return;
			}
		}

		if(IsDamagedState()) {
			OnSlipAction();
		}
	}

	protected virtual void OnSlipAction () {
		owner.Damage(CreateDamageData());
	}

	protected virtual DamageData CreateDamageData() {
		return new DamageData();
	}

	protected virtual float GetSpaceTime() {
		return 2;
	}
}
