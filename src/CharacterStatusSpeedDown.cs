/*
 * A slow bad status. The public Setup overloads turn a percentage into a speed scale (×0.01) and
 * choose a duration. They then share the private Setup, which lengthens the duration by
 * badStatusTimeUpRate and tints the owner cyan. It stores speedScale - 1 as the rate that GetRate
 * returns, and gives stage enemies a think delay. ThinkDelayTime exposes that delay when the
 * global slow-think switch is on. ResetBaseSpeed and DisableSpeedDown zero parts of the effect
 * without removing the status.
 */
using UnityEngine;

public class CharacterStatusSpeedDown : CharacterStatus {

	const float effectTimeDefault = 15f;
    const float SLOW_SCALE = 0.01f;

    float baseSpeed;
	float effectTime;

	float thinkDelayCount;
	float thinkDelayCountDefault;

	public void Setup(Character owner, AttackTable.HitData hit, StageObject attacker) {
		SetBadStatusTimeUpRate(owner, attacker);

		this.Setup(owner,hit);
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
    {
        float speedScale = 1f;
        float time = effectTimeDefault;

        // A nonzero stat reads statVal1/statVal2; otherwise Num0/Num1 are used. A non-positive
        // duration keeps the default 15, and statVal1 = 40 gives a scale of 0.4.
        if (hit.stat != 0)
        {
            speedScale = hit.statVal1 * SLOW_SCALE;
            if(hit.statVal2 > 0){
                time = hit.statVal2;
            }
        }
        else
        {
            speedScale = hit.Num0 * SLOW_SCALE;
            if(hit.Num1 > 0f){
                time = (float)hit.Num1;
            }
        }

		this.Setup(owner, speedScale, time);
    }

	public override void Setup(Character owner, AttackTable.HitData hit, int weaponParamStatVal1) {
		float speedScale = 1f;
		float time = effectTimeDefault;

		// This overload always uses the default duration.
		speedScale = weaponParamStatVal1 * SLOW_SCALE;

		this.Setup(owner, speedScale, time);
	}

	public void Setup(Character owner, AttackTable.HitData hit, int weaponParamStatVal1, int weaponParamStatVal2, StageObject attacker) {
		float speedScale = 1f;
		float time = effectTimeDefault;

		speedScale = weaponParamStatVal1 * SLOW_SCALE;
		if(weaponParamStatVal2 > 0){
			time = weaponParamStatVal2;
		}

		// Must come before the private Setup, which reads the rate.
		SetBadStatusTimeUpRate(owner, attacker);

		this.Setup(owner, speedScale, time);
	}

	void Setup(Character owner, float speedScale, float time) {

		// For example, 10 seconds with a rate of 0.2 becomes 12.
		effectTime = time * ( 1f + badStatusTimeUpRate );

		base.Setup(owner, hit, 27);
		this.statusId = (int)Refer.Status.SpeedDown;

        owner.SetStatusColor (this, Color.cyan);

		// A negative offset: scale 0.4 gives a rate of -0.6.
		this.baseSpeed = speedScale-1f;

		if(owner.stageEnemyData != null) {
			// Stronger slows delay thinking longer: scale 0.4 gives 0.6 × slowThinkDelayTime.
			// Non-enemies get 0.
			thinkDelayCount = (1f - speedScale) * GlobalDataManager.I.m_Player.info.slowThinkDelayTime;
		}
		else {
			thinkDelayCount = 0f;
		}

		//レートスピード初期化
		Player p = owner as Player;
		if (p != null) {
			var beeInfest = p.GetStatus (Refer.Status.BeeInfest) as CharacterStatusBeeInfest;
			if (beeInfest != null) {
				beeInfest.ResetBaseSpeed ();
			}
		}
	}

	public float ThinkDelayTime {
		get {
			if(!GlobalDataManager.I.m_Player.info.IsActiveSlowThinkDelay)
				return 0f;
			// Falls back to thinkDelayCountDefault when the count is 0, for example for
			// non-enemies or after DisableSpeedDown.
			return thinkDelayCount > 0f ? thinkDelayCount : thinkDelayCountDefault;
		}
	}

	public override float GetRate ()
	{
		return baseSpeed;
	}

	protected override float  GetEffectTime () {
		// Durations under 1 second fall back to 15, so 0.5 becomes 15.
		return effectTime >= 1f ? effectTime : effectTimeDefault;
	}

	protected override float GetDefaultTime () {
		return effectTime >= 1f ? effectTime : effectTimeDefault;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
            owner.RemoveStatusColor (this);
    }

	public void ResetBaseSpeed() {
		baseSpeed = 0f;
	}

	public void DisableSpeedDown()
	{
		// The status stays active, but GetRate returns 0 and the think delay falls back to the
		// default.
		this.thinkDelayCount = 0f;
		this.baseSpeed = 0f;
	}

}
