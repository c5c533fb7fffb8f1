/*
 * An SP regeneration status with two modes. SimpleSetup makes a self-only regen: allFlag is false,
 * and SimpleUpdate heals the owner's SP once per interval using a countdown that carries any
 * overshoot into the next interval. Setup makes the party form: allFlag is true, so SimpleUpdate
 * returns at once. With partyFlag, Setup also registers the heal with InGameManager and reserves
 * copies for other players. The regular Update is empty, so nothing ticks unless MultiStatusUpdate
 * is called, which runs UpdatePartyRegen.
 */
using UnityEngine;


public class CharacterStatusSpPartyRegen : CharacterStatusSpaceTimeEffectBase {

	SpHealData spHealData;
	float m_spaceTimer;
	[SerializeField] bool allFlag = false;
	[SerializeField] float intervalTime = 0f;
	[SerializeField] float restTime = 0f;

	public bool IsAll {
		get { return allFlag; }
	}

	public void Setup(Character owner, SpHealData spHealData, AttackTable.HitData hit, bool partyFlag = false) {

		DefaultSetup(owner, spHealData, hit);

		// Set for every Setup call, party or not, so this path never heals through SimpleUpdate.
		allFlag = true;
		if( partyFlag ) {
			var time = GetEffectTime();
			var sp = GetSpaceTime();
			InGameManager.I.SetupPartySpRegenHeal(spHealData, time, sp);

			// Copies for other players are made through SetupReserveStatus.
			SetReservePlayer();
		}
	}

	public void SimpleSetup(Character owner, SpHealData spHealData, AttackTable.HitData hit) {
		// Forces the heal to target the owner and to be credited to the owner.
		spHealData.TargetType = Refer.AttackTarget.Myself;
		spHealData.Attacker = owner;

		DefaultSetup(owner, spHealData, hit);

		allFlag = false;
		intervalTime = GetSpaceTime();
		// Starting with a full interval means the first heal comes one interval after setup, not
		// at once.
		restTime = intervalTime;
	}

	void DefaultSetup(Character owner, SpHealData spHealData, AttackTable.HitData hit) {
		base.Setup(owner, hit, 511);
		this.statusId = (int)Refer.Status.SpRegen;
		this.spHealData = spHealData;
	}

	protected override void Update() {
	}

    public void UpdatePartyRegen () {
        SimpleUpdate();

        // Outside the playing state the interval timer does not advance.
        if (StageManager.IsValid() && StageManager.I.StateContext.CurrentState as StageManagerStatePlaying == null) {
            return;
        }

        m_spaceTimer += TimeManager.I.DeltaTime3D;
        if(m_spaceTimer >= GetSpaceTime())
        {
            OnOverSpaceTime();
        }
        if (StageManager.IsValid() && StageManager.I.StateContext.CurrentState as StageManagerStatePlaying == null) {
            return;
        }

        OnAlwaysEffect();

        UpdateTimer();
	}

	//共闘中に発動する場合は、別の処理で管理．
	public void SimpleUpdate() {
		if (IsAll) {
			return;
		}

		restTime -= TimeManager.I.DeltaTime3D;

		// A loop, so a long frame pays every heal that fell due. With interval 2, restTime 0.5 and
		// a frame of 3, restTime goes to -2.5, two heals follow, and it ends at 1.5.
		while(restTime <= 0f) {
			owner.SpHeal ( spHealData );
			restTime += intervalTime;
		}
	}

	public override void MultiStatusUpdate()
	{
		UpdatePartyRegen();
	}

	/// <summary>
	/// Hides the base version. It resets the timer and applies the coop ownership checks, but skips
	/// the IsDamagedState check before OnSlipAction.
	/// </summary>
	new void OnOverSpaceTime() {
		m_spaceTimer = 0f;
		if(CoopManager.IsValid() && CoopManager.I.IsCoop){
			if(owner.IsStandalone && !CoopManager.I.IsRoomOwner())
				return;
			//共闘中はControllerなのでここから処理できない為
			if(owner.IsPuppet || owner.IsMirror) {
				return;
			}
		}
		OnSlipAction();
	}

	protected override float GetSpaceTime() {
		if(hit != null) {
			// Num0 replaces the base 2-second interval.
			return hit.Num0;
		}

		return base.GetSpaceTime();
	}

	protected override void PlayEffect(int id) {
		PlayEffectGround(id);
	}

	protected override void OnSlipAction() {
		//なにもしない．
	}

	protected override bool IsDamagedState() {
		//何があってもSPだけは回復する．
		return true;
	}

	public override bool IsBad() {
		//SP回復なのでBADステータス扱いにはしない．
		return false;
	}

	protected override CharacterStatus SetupReserveStatus(Character character) {
		// Reserved copies are set up without partyFlag, so they do not register with InGameManager
		// or reserve again.
		return character.SetupPartySpRegen(spHealData, hit, false);
	}
}
