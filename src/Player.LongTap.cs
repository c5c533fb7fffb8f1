/*
 * Covers several kinds of per-player logic: spotting a friendship-combo projectile in the card's
 * action skills, the patience threshold, the KR buffs, a repeating long-tap skill loop, quest
 * boost lookups, and stat setup from the leader skill. The long-tap loop runs in this order.
 * KrStartLongTapOnSkill or KrStartLongTapOnSkillMulti fills the index and interval lists.
 * SetUpKrStartLongTap attaches the touch handlers and arms the state.
 * UpdateLongTouchableStateOnSkill advances a timer and fires PlayLongTapSkill followed by
 * AddLongTapIndex. StopLongTapOnSkill plays the end action, detaches the handlers and, after a
 * coroutine wait, resets everything through EndLongTapOnSkill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class Player : Character
{
	/// <summary>
	/// Created lazily and reused by InitKRHitDamageBuff; it only counts as active while
	/// hasKRHitDamageBuff is also set (see IsKRHitDamageBuffValid).
	/// </summary>
	public KRHitDamageBuffParam OnKRHitDamageBuff { get; private set; }

	public KRActionSkillBuffParam OnKRActionSkillBuff { get; private set; }

	/// <summary>
	/// Takes the card's up to four action skill ids, dropping those at zero or below, and expands
	/// them to attack ids and then to loaded action tables. It returns true as soon as any executer
	/// resolves to a projectile weapon whose script name is "PumpkinBombFriendshipCombo".
	/// </summary>
	public bool HasFriendshipCombo()
	{
		IEnumerable<XorInt> actionSkillIds = new XorInt[] { unit.Card.asId1, unit.Card.asId2, unit.Card.asExtId1, unit.Card.asExtId2 }
			.Where(asId => (int)asId > 0);

		List<ActionObjectTable> actionTables = actionSkillIds
			.SelectMany(asId => ActionSkillTable.Datas[(int)asId].attackIds)
			.Select(atkId => AttackTable.Datas[atkId])
			.Select(attack => Singleton<CharacterManager>.I.LoadAction(attack.actionId))
			.OfType<ActionObjectTable>()
			.ToList();

		foreach (ActionObjectTable table in actionTables)
		{
			OrderingActionTable orderingTable = table.orderingActionTable;
			IEnumerable<OrderingActionTable.Executer> executers = table.actionObjects
				.SelectMany(ao => ao.events)
				.SelectMany(ev => ev.actions);

			foreach (OrderingActionTable.Executer executer in executers)
			{
				// Copied to a local so the lambdas below capture this iteration's executer.
				OrderingActionTable.Executer current = executer;
				OrderingAction orderingAction = orderingTable.actionList.FirstOrDefault(t => t.name == current.name);
				// Executers with no ordering action of the same name contribute nothing.
				if (orderingAction == null)
				{
					continue;
				}

				IEnumerable<GlobalDataManager.ProjectileWeapon> weapons = orderingAction.messageList
					.SelectMany(msg => orderingAction.GetProjectileWeapons(msg, current));
				// SelectMany is lazy, so GetProjectileWeapons is only called for messages up to
				// the first match.
				if (weapons.Any(pw => pw.scriptName == "PumpkinBombFriendshipCombo"))
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Triggers the resident buff's duplicate start only while the stage is valid and playing, the
	/// in-game manager exists, and no quick time event has started.
	/// </summary>
	public void UpdateResidentBuff()
	{
		if (!Singleton<StageManager>.IsValid ())
		{
			return;
		}
		if (!Singleton<StageManager>.I.IsPlaying ())
		{
			return;
		}
		if (!Singleton<InGameManager>.IsValid ())
		{
			return;
		}

		if (Singleton<InGameManager>.I.IsStartQuickTimeEvent ())
		{
			return;
		}

		if (OnResidentBuff != null) {
			OnResidentBuff.OnBuffDuplicateStart();
		}
	}

	/// <summary>
	/// Restores the defaults: patience off, rate 100 and threshold 0. UpdatePatience can then only
	/// lower the rate.
	/// </summary>
	void ClearPatienceParam()
	{
		HasPatience = false;
		patienceRate = 100.0f;
		PatienceHp = 0;
	}

	/// <summary>
	/// While charge damage dead applies, patience is forced on and the rate is only capped, so a
	/// lower previous rate survives (previous 0.1 with a cap of 0.3 stays 0.1). Otherwise the rate
	/// is rebuilt from the passive skills. In both cases PatienceHp is recomputed from the new
	/// rate.
	/// </summary>
	void UpdateChargeDamageDead()
	{
		if(CheckChargeDamageDead())
		{
			HasPatience = true;
			if( patienceRate > ChargePatienceRate )
			{
				patienceRate = ChargePatienceRate;
			}
		}
		else
		{
			ClearPatienceParam();
			UpdatePatience();
		}

		UpdatePatienceHp();
	}

	/// <summary>
	/// Keeps the lowest rate among skills that have patience. With skill rates 0.3 and 0.2 applied
	/// after a clear, the result is 0.2.
	/// </summary>
	void ApplyPatience(PassiveSkill skill)
	{
		if(skill == null)
		{
			return;
		}

		if(skill.HasPatience)
		{
			HasPatience = true;
			if( skill.PatienceRate < patienceRate )
			{
				patienceRate = skill.PatienceRate;
			}
		}
	}

	void UpdatePatience()
	{
		for(int i = 0; i < PassiveSkills.Count; ++i)
		{
			PassiveSkill skill = PassiveSkills[i];
			ApplyPatience(skill);
		}
	}

	/// <summary>
	/// Needs both the enable flag and a chargeMode other than -1.
	/// </summary>
	bool CheckChargeDamageDead()
	{
		if(EnableChargeDamageDead && chargeMode != -1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// For example, MaxHp 1000 and rate 0.2 give 200 before Util.Ftoi converts the value to an int.
	/// </summary>
	void UpdatePatienceHp()
	{
		PatienceHp = Util.Ftoi(MaxHp * patienceRate);
	}

	// KR専用機能
	public List<PassiveSkill.KrParamUpEnemRemainHp> GetPsParamUpOnEnemRemainHpKr {
		// Returns the field's list itself, so changes made by callers affect this player.
		get{return this.psParamUpOnEnemRemainHpKr;}
	}

	/// <summary>
	/// Re-initialises the existing instance instead of replacing it, and clears the flag so
	/// IsKRHitDamageBuffValid stays false until the flag is set again.
	/// </summary>
	void InitKRHitDamageBuff() {
		if (null == this.OnKRHitDamageBuff) {
			this.OnKRHitDamageBuff = new KRHitDamageBuffParam ();
		}
		this.OnKRHitDamageBuff.Init ();
		this.hasKRHitDamageBuff = false;
	}
	public bool IsKRHitDamageBuffValid() {
		return this.hasKRHitDamageBuff && (null != this.OnKRHitDamageBuff);
	}
	
	/// <summary>
	/// Same pattern as InitKRHitDamageBuff, applied to the action skill buff.
	/// </summary>
	void InitKRActionSkillBuff () {
		if (null == this.OnKRActionSkillBuff) {
			this.OnKRActionSkillBuff = new KRActionSkillBuffParam ();
		}
		this.OnKRActionSkillBuff.Init ();
		this.hasKRActionSkillBuff = false;
	}
	public bool IsKRActionSkillBuffValid() {
		return this.hasKRActionSkillBuff && null != this.OnKRActionSkillBuff;
	}

	/// <summary>
	/// Sets all four slots to -1, the same value GetSpBeforeSkillKr returns for an unknown skill
	/// id.
	/// </summary>
	void InitSpBeforeSkillKr() {
		for (int i = 0; i < 4; ++i) {
			this.spBeforeSkillsKr [i] = -1;
		}
	}
	/// <summary>
	/// Matches the skill to a slot through GetSlotActionSkillId and writes only the first matching
	/// slot. A skill id that matches no slot changes nothing.
	/// </summary>
	public void SetSpBeforeSkillKr(int skillId, int val) {
		for (int i = 0; i < 4; ++i) {
			if (skillId == this.GetSlotActionSkillId (i)) {
				spBeforeSkillsKr [i] = val;
				break;
			}
		}
	}

	public int GetSpBeforeSkillKr(int skillId) {
		for (int i = 0; i < 4; ++i) {
			if (skillId == this.GetSlotActionSkillId (i)) {
				return spBeforeSkillsKr [i];
			}
		}

		return -1;
	}

	/// <summary>
	/// num2 gives the vertical offset in thousandths: 1500 becomes 1.5, and -1 keeps the default of
	/// 0.5. The resulting collision is tagged with skillId.
	/// </summary>
	public void KRShootSwordBeam(int skillId, AttackTable.HitData hitForBeam)
	{
		float offsetY = 0.5f;
		if (hitForBeam.num2 != -1) {
			offsetY = hitForBeam.num2 / 1000.0f;
		}

		BulletController beamBullet;
		beamBullet = Shoot(hitForBeam, hitForBeam.num0, hitForBeam.num1, 0f, string.Empty, new Vector3(0f, 0f, offsetY), GetAttackValue(hitForBeam), Hit, false, 0f, 10f, false, false);
		if(beamBullet.attackCollision != null)
		{
			beamBullet.attackCollision.skillId = skillId;
		}
	}

	/// <summary>
	/// Sets the flag on every passive skill that has a KR special attack index. IsJustGuardAttackKr
	/// reads only the first such skill.
	/// </summary>
	public void SetJustGuardAttackKr(bool flag) {
		foreach (PassiveSkill skill in this.PassiveSkills) {
			if (skill.HasKRSpecialAttackSkillIdIndex) {
				skill.OnKRMonsterBadStatusAddUp.isJustGuarding = flag;
			}
		}
	}

	public bool IsJustGuardAttackKr() {
		foreach (PassiveSkill skill in this.PassiveSkills) {
			if (skill.HasKRSpecialAttackSkillIdIndex) {
				return skill.OnKRMonsterBadStatusAddUp.isJustGuarding;
			}
		}

		return false;
	}

	/// <summary>
	/// Stores the interval for the index about to be used; with more than one interval, intervals
	/// pair with indexes by position. It then advances and wraps the index. With indexes [3,5,7],
	/// intervals [0.2,0.4,0.6] and position 2: interval 0.6, position wraps to 0, next skill 3.
	/// </summary>
	void AddLongTapIndex() {
		if (this.LongTapSkillIntervals.Count > 1) {
			this.CurrentLongTapInterval = this.LongTapSkillIntervals [this.longTapSkillIndex];
		} else {
			this.CurrentLongTapInterval = this.LongTapSkillIntervals [0];
		}

		int nextIndex = this.longTapSkillIndex + 1;
		if (nextIndex >= this.LongTapSkillIndexs.Count) {
			nextIndex = 0;
		}

		this.longTapSkillIndex = nextIndex;
		this.CurrentLongTapSkillIndex = (int)this.LongTapSkillIndexs [this.longTapSkillIndex];
	}
	/// <summary>
	/// Resets the timing, flags and position to defaults (start and end times 1.0, SP rate 1). It
	/// leaves IsLongTap, tapNumOnSkill and both lists untouched.
	/// </summary>
	void InitLongTapVar() {
		this.IsLongTapEnd = false;
		this.IsLongTapSkillEnd = false;
		this.longTapSkillIndex = 0;
		this.LongTapEndActionIndex = -1;

		this.LongTapStartActionTime = 1.0f;
		this.LongTapEndActionTime = 1.0f;
		this.LongTapActionSPRate = 1;

		this.ActionTimeCheck = false;
		this.LongTapStartActionTimeLog = 0.0f;
		this.longTapSkillIndex = 0;

		this.CurrentLongTapSkillIndex = 0;
		this.CurrentLongTapInterval = 0.0f;
	}

	/// <summary>
	/// The args layout is: 0 skill index, 1 end action index, 2 interval, 3 max taps, 4 end wait, 5
	/// SP rate, 6 touchable limit, 7 start delay. Each unboxing cast throws InvalidCastException if
	/// the boxed type differs.
	/// </summary>
	public void KrStartLongTapOnSkill(object[] args) {
		int index = (int)args [0];
		this.LongTapEndActionIndex = (int)args [1];
		float interval = (float)args [2];
		this.maxTapNumOnSkill = (int)args [3];
		this.LongTapEndActionTime = (float)args [4];
		this.LongTapActionSPRate = (int)args [5];
		this.touchableLimitTime = (float)args [6];
		this.LongTapStartActionTime = (float)args [7];

		// Each call resets the index and interval lists to this single entry.
		// InitLongTapVar does not clear them.
		this.LongTapSkillIndexs.Clear ();
		this.LongTapSkillIntervals.Clear ();
		this.LongTapSkillIndexs.Add ((float)index);
		this.LongTapSkillIntervals.Add (interval);
		this.CurrentLongTapInterval = interval;

		SetUpKrStartLongTap ();
	}

	/// <summary>
	/// Same layout as KrStartLongTapOnSkill, except that entries 0 and 2 are comma-separated
	/// strings, so the loop cycles through several skill indexes with their own intervals.
	/// </summary>
	public void KrStartLongTapOnSkillMulti(object[] args) {
		string index = (string)args [0];
		this.LongTapEndActionIndex = (int)args [1];
		string interval = (string)args [2];
		this.maxTapNumOnSkill = (int)args [3];
		this.LongTapEndActionTime = (float)args [4];
		this.LongTapActionSPRate = (int)args [5];
		this.touchableLimitTime = (float)args [6];
		this.LongTapStartActionTime = (float)args [7];

		string[] indexStrs = index.Split (',');
		string[] intervalStrs = interval.Split (',');

		if (indexStrs.Length < 1 && intervalStrs.Length < 1) {
			return;
		}

		// Replaces the list instances outright. Negative entries are dropped by String2ArrayKr.
		this.LongTapSkillIndexs = String2ArrayKr (indexStrs);
		this.LongTapSkillIntervals = String2ArrayKr (intervalStrs);

		// With the interval at 0, the first loop tap fires on the first update after the start
		// delay in which the timer is above zero. After that, AddLongTapIndex supplies the real
		// intervals.
		this.CurrentLongTapInterval = 0.0f;

		SetUpKrStartLongTap ();
	}

	/// <summary>
	/// Handlers are attached only for a UserController. The state set-up after them runs only while
	/// the current state is a CharacterStateAction.
	/// </summary>
	void SetUpKrStartLongTap () {
		UserController uc = this.controller as UserController;
		if (null != uc) {
			uc.OnLongTapDetachDelegate += OnLongTapDetachOnSkill;
			uc.OnLongTapCheckDelegate += OnLongTapCheck;
		}

		CharacterStateAction csa = this.StateContext.CurrentState as CharacterStateAction;
		if (null == csa) {
			return;
		}
		csa.CacheCurrentActionObject ();

		// Reads element 0, so an empty index list throws ArgumentOutOfRangeException.
		this.CurrentLongTapSkillIndex = (int) this.LongTapSkillIndexs [0];

		this.IsLongTap = true;
		this.IsLongTapEnd = false;
		this.IsLongTapSkillEnd = false;

		this.touchableTimer = 0.0f;

		this.CanStartLongTap = false;
		this.tapNumOnSkill = 0;

		this.LongTapStartActionTimeLog = 0.0f;
		// A start delay of zero or less skips the waiting phase in
		// UpdateLongTouchableStateOnSkill.
		this.ActionTimeCheck = this.LongTapStartActionTime > 0.0f ? false : true;
	}

	/// <summary>
	/// float.Parse uses the current culture and throws FormatException on text that is not numeric.
	/// Values below zero are dropped, so "2,-1,4" yields [2,4].
	/// </summary>
	List<float> String2ArrayKr (string[] strs) {
		List<float> list = new List<float> ();
		for (int i = 0; i < strs.Length; ++i) {
			float val = float.Parse (strs [i]);
			if (val >= 0.0f) {
				list.Add (val);
			}
		}

		return list;
	}

	/// <summary>
	/// The first check during an active long tap arms CanStartLongTap. Later calls do nothing.
	/// </summary>
	void OnLongTapCheck (Vector2 pos) {
		if (!this.IsLongTap) {
			return;
		}
		if (this.CanStartLongTap) {
			return;
		}

		this.CanStartLongTap = true;
	}

	/// <summary>
	/// A release counts only once the tap is armed. The update acts on IsLongTapEnd at the next
	/// interval.
	/// </summary>
	void OnLongTapDetachOnSkill (Vector2 pos) {
		if (!this.IsLongTap) {
			return;
		}
		if (!this.CanStartLongTap) {
			return;
		}

		this.IsLongTapEnd = true;
	}

	/// <summary>
	/// The first call caches the action object and arms the tap. Each call counts a tap and plays
	/// the index. The end index finishes the loop; any other index deducts SP.
	/// </summary>
	void PlayLongTapCoopAction(CharacterStateAction csa, int index, float invalidTime, bool isSendPacket = true) {
		
		if (this.tapNumOnSkill == 0) {
			csa.CacheCurrentActionObject ();
			this.CanStartLongTap = true;
		}

		this.tapNumOnSkill++;
		csa.PlayTapActionObject (index);

		if (index == this.LongTapEndActionIndex) {
			StopLongTapOnSkillOnEnd ();
		} else {
			this.Sp -= CalcSPforActionSkill(LongTapActionSPRate);
		}
	}

	/// <summary>
	/// Guarded by IsLongTapSkillEnd, so only the first call has an effect. For another player's
	/// character in coop that is already armed, only the flag is set and the end sequence does not
	/// run here.
	/// </summary>
	public void StopLongTapOnSkill() {
		if (!this.IsLongTap) {
			return;
		}
		if (this.IsLongTapSkillEnd) {
			return;
		}
		
		this.IsLongTapSkillEnd = true;
		if( Singleton<CoopManager>.I.IsCoop
			&& CharacterManager.I.myChara != this
			&& this.CanStartLongTap) {
			return;
		}

		StopLongTapOnSkillOnEnd ();
	}

	/// <summary>
	/// A LongTapEndActionIndex of -1 makes PlayLongTapSkill return without playing anything. The
	/// handlers are still detached and the wait still starts.
	/// </summary>
	void StopLongTapOnSkillOnEnd() {

		CharacterStateAction csa = this.StateContext.CurrentState as CharacterStateAction;
		if (null != csa) {
			csa.CacheCurrentActionObject ();
		}
		
		PlayLongTapSkill (this.LongTapEndActionIndex);

		UserController uc = this.controller as UserController;
		if (null != uc) {
			uc.OnLongTapDetachDelegate -= OnLongTapDetachOnSkill;
			uc.OnLongTapCheckDelegate -= OnLongTapCheck;
		}

		StartCoroutine (WaitLastSkill(this.LongTapEndActionTime));
	}

	/// <summary>
	/// WaitForSeconds follows Unity's scaled time. EndLongTapOnSkill runs even if the state is no
	/// longer an action.
	/// </summary>
	IEnumerator WaitLastSkill (float time) {
		yield return new WaitForSeconds (time);

		CharacterStateAction csa = this.StateContext.CurrentState as CharacterStateAction;
		if (null != csa) {
			csa.EndTapActionObject ();
		}

		EndLongTapOnSkill ();
	}

	/// <summary>
	/// Requires an action state and a non-negative index. SP is charged only to the local
	/// character, or to any character outside coop, and only when the index is one of the loop
	/// indexes. In coop, the original or standalone character broadcasts the touch along with the
	/// current interval.
	/// </summary>
	public void PlayLongTapSkill(int index) {
		
		CharacterStateAction csa = this.StateContext.CurrentState as CharacterStateAction;
		if (null == csa) {
			return;
		}

		if (index < 0) {
			return;
		}

		if( Singleton<CoopManager>.I.IsCoop
			&& CharacterManager.I.myChara != this) {
			// coop のときは、 playできません。
		} else {
			// The list holds floats, so the int index is compared as a float.
			if (this.LongTapSkillIndexs.Contains (index)) {
				this.Sp -= CalcSPforActionSkill(LongTapActionSPRate);
			}
		}

		csa.PlayTapActionObject (index);

		if (Singleton<CoopManager>.I.IsCoop) {
			if (this.IsOriginal || this.IsStandalone) {
				Coop_Model_SkillTouch skillTouch = new Coop_Model_SkillTouch ();
				skillTouch.index = index;
				skillTouch.invalidTime = this.CurrentLongTapInterval;
				skillTouch.version = 100;
				skillTouch.dest_object_id = Singleton<StageManager>.I.GetStageObjectId (this);
				Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_SkillTouch> (skillTouch);
			}
		}
	}

	/// <summary>
	/// IsLongTap is cleared before the reset, so a later update's StopLongTapOnSkill call returns
	/// at once.
	/// </summary>
	void EndLongTapOnSkill() {
		this.IsLongTap = false;
		InitLongTapVar ();
		EndTapOnSkill ();
	}

	/// <summary>
	/// Each call adds DeltaTime3D to the timer. The loop stops if the tap is not armed within
	/// touchableLimitTime. Next comes the start delay: once the timer reaches
	/// LongTapStartActionTime, it resets and the call returns. After that, each time the timer
	/// exceeds the current interval, the loop either stops or plays the next skill. For example,
	/// with delay 1.0 and interval 0.5, the first play comes about 1.5 seconds in.
	/// </summary>
	void UpdateLongTouchableStateOnSkill() {
		if (!this.IsLongTap) {
			StopLongTapOnSkill ();
			return;
		}

		this.touchableTimer += Singleton<TimeManager> .I.DeltaTime3D;
		if (this.CanStartLongTap == false && this.touchableLimitTime < this.touchableTimer) {
			// いつまでたっても spChargeState がかからないやつだ
			StopLongTapOnSkill ();
			return;
		}

		if (this.ActionTimeCheck == false && this.LongTapStartActionTime > this.touchableTimer) {
			return;
		} else if (this.ActionTimeCheck == false) {
			this.ActionTimeCheck = true;
			this.touchableTimer = 0.0f;
			return;
		}

		if (false == this.CanStartLongTap) {
			return;
		}

		if (this.CurrentLongTapInterval < this.touchableTimer) {
			
			if (this.Sp < CalcSPforActionSkill(LongTapActionSPRate)) {
				// Setting it before stopping makes StopLongTapOnSkill skip the end sequence for
				// another player's character in coop.
				this.CanStartLongTap = true;
				StopLongTapOnSkill ();
			} else if (this.IsLongTapEnd) {
				StopLongTapOnSkill ();
			} else if (this.maxTapNumOnSkill > 0
				&& this.maxTapNumOnSkill <= this.tapNumOnSkill) {
				StopLongTapOnSkill ();
			} else {
				PlayLongTapSkill (this.CurrentLongTapSkillIndex);
				AddLongTapIndex ();
				this.touchableTimer = 0.0f;
				this.tapNumOnSkill++;
			}
		}
	}

	/// <summary>
	/// The rate is 1 minus the reduction, plus the condition and leader rates, minus the next-skill
	/// reduction, and it never drops below 0.1. For example, sp 100 with reduction 0.3 gives 70,
	/// while reduction 0.95 is floored to 0.1 and gives 10.
	/// </summary>
	public int CalcSPforActionSkill(int sp) {
		float rate = 1.0f - SpCostReductionRate + spConditionRate + spLeaderSkillRate - this.nextSkillSpDownRate;
		if (rate < 0.1f) {
			rate = 0.1f;
		}
		float calc = sp * rate;
		return Util.Ftoi(calc);
	}

	// KR専用
	private QuestBoostStatusKr AddStatusKr {
		// Cached on first use; while the manager's value is null, it is fetched again on every
		// access.
		get {
			if (null == this.cacheAddStatusKr) {
				this.cacheAddStatusKr = Singleton<InGameManager> .I.QuestBoostStatusKr;
			}
			return this.cacheAddStatusKr;
		}
	}
	/// <summary>
	/// Returns 0 without an in-game manager, for the buddy slot in 2p or 4-player coop, for slot 4
	/// otherwise, and when the card-type mask excludes this weapon.
	/// </summary>
	public float GetQuestBoostStatusKr(QuestBoostStatusTypeKr type, int val1=0 ) {
		if( false == Singleton<InGameManager>.IsValid() ){
			return 0.0f;
		}

		if (Singleton<CoopManager>.IsValid () && (Singleton<CoopManager>.I.IsCoop2p || Singleton<CoopManager>.I.IsCoop4)) {
			if (this.PlayerSlotNo == Singleton<CoopManager>.I.buddyPlayerSlotNo) {
				return 0.0f;
			}
		} else {
			if (this.PlayerSlotNo >= 0 && this.PlayerSlotNo == 4) {
				return 0.0f;
			}
		}

		if (this.AddStatusKr.cardType != 0 && !this.IsQuestBoostStatusCardTypeKr ()) {
			return 0.0f;
		}

		QuestBoostStatusDetailKr detailPtr = new QuestBoostStatusDetailKr();
		switch( type ) {
		case QuestBoostStatusTypeKr.ATTACK:
			detailPtr = this.AddStatusKr.attack;
			break;
		case QuestBoostStatusTypeKr.DAMAGE:
			detailPtr = this.AddStatusKr.damage;
			break;
		case QuestBoostStatusTypeKr.ACTION:
			detailPtr = this.AddStatusKr.action;
			break;
		case QuestBoostStatusTypeKr.SPCUT:
			detailPtr = this.AddStatusKr.spCut;
			break;
		case QuestBoostStatusTypeKr.ATTACKSPEED:
			detailPtr = this.AddStatusKr.attackSpeed;
			break;
		case QuestBoostStatusTypeKr.SPEED:
			detailPtr = this.AddStatusKr.speed;
			break;
		case QuestBoostStatusTypeKr.HP:
			detailPtr = this.AddStatusKr.hp;
			break;
		case QuestBoostStatusTypeKr.SP:
			detailPtr = this.AddStatusKr.sp;
			break;
		case QuestBoostStatusTypeKr.SPR:
			detailPtr = this.AddStatusKr.spr;
			// The SPR boost only applies at a rate of 100 or above.
			if (detailPtr.rate / 100 < 1) {
				return 0.0f;
			}
			break;
		case QuestBoostStatusTypeKr.CRITICAL:
			detailPtr = this.AddStatusKr.critical;
			break;
		case QuestBoostStatusTypeKr.ELEMENT:
			if( !this.IsQuestBoostStatusElementKr( val1 ) ) {
				return 0.0f;
			}
			detailPtr = this.AddStatusKr.element;
			break;
		case QuestBoostStatusTypeKr.BUFFTIME:
			detailPtr = this.AddStatusKr.buffTime;
			break;
		default:
			break;
		}

		// Covers a null detail returned by any of the AddStatusKr fields.
		if (null == detailPtr) {
			return 0.0f;
		}

		// Only rates from 1 to 200 count. Rate 150 gives 1.5, or -1.5 when isDown is set.
		if (0 < detailPtr.rate && detailPtr.rate < 201) {
			return detailPtr.isDown ? detailPtr.rate / 100.0f * -1.0f : detailPtr.rate / 100.0f;
		}

		return 0.0f;
	}

	bool IsQuestBoostStatusCardTypeKr() {
		// Weapon type n maps to bit n-1, so type 3 checks mask 4. Type 0 yields mask 0, which
		// always passes.
		int cardType = (int)Mathf.Pow (2, (float)this.unit.Card.WeaponType - 1);
		return ((this.AddStatusKr.cardType & cardType) == cardType);
	}

	/// <summary>
	/// An elementType of 0 means no element filter. Otherwise the same bit mapping applies, so
	/// element 2 checks mask 2.
	/// </summary>
	bool IsQuestBoostStatusElementKr(int type) {
		if( this.AddStatusKr.elementType == 0 ) {
			return true;
		}
		int elementType = (int)Mathf.Pow(2, (float)type - 1);
		return (this.AddStatusKr.elementType & elementType) == elementType;
	}

	/// <summary>
	/// Returns null with no manager, no equipped weapon, no unit, or for an enemy. A party skill
	/// keyed by the card's uId takes priority over the shared leader skill.
	/// </summary>
	public InGameLeaderSkill GetValidLeaderSkill()
	{
		if(!Singleton<InGameManager>.IsValid())
		{
			return null;
		}

		if(EquipWeapon == null)
		{
			return null;
		}

		if(unit == null)
		{
			return null;
		}

		if(IsEnemy())
		{
			return null;
		}

		if(Singleton<InGameManager>.I.InGamePartySkills.ContainsKey(unit.Card.uId))
		{
			return Singleton<InGameManager>.I.InGamePartySkills[unit.Card.uId];
		}

		return Singleton<InGameManager>.I.InGameLeaderSkill;
	}

	// リーダースキルセット
	void SetupParameterFromLeaderSkill()
	{
		// Without a leader skill no stats are set. HP example: base 1000, town rate 0.1 and
		// building rate 0.5 give 1000 × 1.15 = 1150. Up rates 0.2 and 0.1 then add 345, plus the
		// flat values.
		InGameLeaderSkill leaderSkill = GetValidLeaderSkill();

		if(leaderSkill == null)
		{
			return;
		}

		int hp = Util.DtoI((unit.Card.hp + unit.Card.addHp + unit.ExBoard.GetTotalHp) * (1.0 + unit.TownAddHPRate * (1.0 + leaderSkill.BuildingEffectUpRate)));
		int maxHp = hp + Util.DtoI(hp * (hpUpRate + leaderSkill.GetHpUpRate(EquipWeapon.type, unit.Card)) + hpUpValue) + leaderSkill.GetHpUpValue(EquipWeapon.type, unit.Card);

		maxHp += unit.ExtraParam.hp;

		//最大HP、HPをセットします
		//選択確認画面で表示するためのステータス計算結果と
		//可能な限り同じになるようにしましょう。
		MaxHp = Hp = Mathf.Max(1, maxHp); 

		//SP
		int sp = Util.DtoI((unit.Card.sp + unit.Card.addSp + unit.ExBoard.GetTotalSp) * (1.0 + unit.TownAddSPRate * (1.0 + leaderSkill.BuildingEffectUpRate)));
		int maxSp = sp + Util.DtoI(sp * (spUpRate + leaderSkill.GetSpUpRate(EquipWeapon.type, unit.Card.TribeTypes)) + spUpValue);

		maxSp += unit.ExtraParam.sp;

		//最大SP、SPをセットします
		//選択確認画面で表示するためのステータス計算結果と
		//可能な限り同じになるようにしましょう。
		MaxSp = Sp = Mathf.Max(1, maxSp);

		//アタック
		SetBaseAttackValue(leaderSkill);

		//ディフェンス
		baseDefenseValue = (XorInt)Util.DtoI((unit.Card.def + unit.Card.addDef + unit.Weapon.defense + unit.ExBoard.GetTotalDef) * (1.0 + unit.TownAddDefRate * (1.0 + leaderSkill.BuildingEffectUpRate)));

		// sp
		spLeaderSkillRate = leaderSkill.GetSpRate(EquipWeapon.type, unit.Card.TribeTypes);

		// Depends on SetBaseAttackValue and the base defense line above having run first. The
		// shield set-up below reads the DefenseValue computed on the next line.
		AttackValue = Util.DtoI((int)this.baseAttackValue * (1.0 + this.atkUpRate + leaderSkill.GetAtkUpRate (EquipWeapon.type, unit.Card.TribeTypes)) + this.atkUpValue);
		defence.DefenseValue = Util.DtoI((int)this.baseDefenseValue * (1.0 + this.defUpRate + leaderSkill.GetDefUpRate (EquipWeapon.type, unit.Card.TribeTypes)) + this.defUpValue);

		// シールド
		bool isAwakeDone = IsStyleJob();
		// A sword master that has awakened gets one shield maximum from the sword guard rates. An
		// advanced lancer gets two levels, sharing a single up rate. Every other case uses
		// SHIELD_VITAL_RATE with no addition. Each branch then fills the shield to its maximum.
		if (IsSwordMaster() && isAwakeDone != false) {
			SetShieldValueMax (0,
			                   SetupShieldValue (defence.DefenseValue,
			                                     Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfoByJob.swordGuardVitalRate,
			                                     GetShieldUpRate (),
			                                     this.shieldUpValue,
			                                     Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfoByJob.swordGuardVitalAdd));
			ShieldValue = ShieldValueMax;
		} else if (IsAdvancedLancer() && isAwakeDone != false) {
			float upRate = GetShieldUpRate ();
			SetShieldValueMax (0,
			                   SetupShieldValue (defence.DefenseValue,
			                                     Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfoByJob.algVitalRateLv1,
			                                     upRate,
			                                     this.shieldUpValue,
			                                     Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfoByJob.algVitalAddLv1));

			SetShieldValueMax (1,
			                   SetupShieldValue (defence.DefenseValue,
			                                     Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfoByJob.algVitalRateLv2,
			                                     upRate,
			                                     this.shieldUpValue,
			                                     Singleton<GlobalDataManager>.I.m_Player.info.advancedJobCalcInfoByJob.algVitalAddLv2));
			ShieldValue = ShieldValueMax;
		} else {
			SetShieldValueMax (0,
			                   SetupShieldValue (defence.DefenseValue,
			                                     SHIELD_VITAL_RATE,
			                                     GetShieldUpRate (),
			                                     this.shieldUpValue,
			                                     0.0f));
			ShieldValue = ShieldValueMax;
		}

		// Hit
		baseHit = (XorInt)(Util.DtoI((unit.Card.hit + unit.Card.addHit + unit.Weapon.hit + unit.ExBoard.GetTotalHit) * (1.0 + unit.TownAddHitRate * (1.0 + leaderSkill.BuildingEffectUpRate))));
		Hit = Util.DtoI((int)baseHit * (1.0 + leaderSkill.GetHitUpRate(EquipWeapon.type, unit.Card.TribeTypes) + hitUpRate) + hitUpValue);

		// Agi
		baseAgi = (XorInt)Util.DtoI((unit.Card.agi + unit.Card.addAgi + unit.Weapon.agi) * (1.0 + unit.TownAddAgiRate * (1.0 + leaderSkill.BuildingEffectUpRate)));
		// Unlike hit, agility includes no ExBoard total and no up rate or flat value from the
		// player.
		Agi = Util.DtoI((int)baseAgi * (1.0 + leaderSkill.GetAgiUpRate(EquipWeapon.type)));

		//攻撃スピード
		if( false == this.IsGhost ) {
			// These bonuses accumulate with +=, so calling this again without resetting the rates
			// stacks them. Ghosts get no speed bonuses.
			AttackSpeedRate += leaderSkill.GetAttackSpeedUpRate(EquipWeapon.type, unit.Card.TribeTypes);
			AttackSpeedRate += leaderSkill.GetTargetEventTypeParamUp(Refer.LeaderSkillCategory.AttackSpeedUp, EquipWeapon.type, unit.Card.TribeTypes, unit.Card.eventType);
		}
		// Captured after the leader bonus, so the default includes it.
		DefaultAttackSpeedRate = AttackSpeedRate;

		//移動スピード
		if( false == this.IsGhost ) {
			AddSpeedRate += leaderSkill.GetSpeedUpRate(EquipWeapon.type, unit.Card.TribeTypes);
			AddSpeedRate += leaderSkill.GetTargetEventTypeParamUp(Refer.LeaderSkillCategory.MoveSpeedUp, EquipWeapon.type, unit.Card.TribeTypes,unit.Card.eventType);
		}

		//アクションスキル上昇
		ActionSkillBuffRate += leaderSkill.GetActionSkillUpRate(EquipWeapon.type, unit.Card.TribeTypes);

		//バッドステータス付与確率上昇
		BadStatusAddUpRate += leaderSkill.GetBadStatusAddUpRate(EquipWeapon.type, unit.Card.TribeTypes);

		//チャージ時間
		reduceChargeTimeRate += leaderSkill.GetReduceChargeTimeRate(this);

		//チャージダメージ
		chargeDamageUpRate = leaderSkill.GetChargeDamageUpRate(this);

		// Each listed id is passed to SetStatusBlock.
		if (leaderSkill.blockTargetBadStatus != null)
		{
			List<int> blockList = leaderSkill.blockTargetBadStatus;
			for (int i = 0; i < blockList.Count; ++i)
			{
				SetStatusBlock(blockList[i]);
			}
		}
	}

	// vitalsettingの方と合わせている
	public int SetupShieldValue(float def, float vitalRate, float upRate, float upValue, float addValue = 0.0f)
	{
		// The cast truncates toward zero. For example, def 200, rate 0.5, up rate 1.2, up value 10
		// and add 5 give 120 + 15 = 135.
		return (int)(def * vitalRate * upRate + upValue + addValue);
	}

	private void SetStatusBlock(int no)
	{
		// Ids other than 10000 must be defined AbnormalState values; any others are ignored.
		if (no == 10000)
		{
			//気絶
			defence.StatusAilmentsBlock.faint = 0;
		}
		else
		{
			if (System.Enum.IsDefined(typeof(Refer.AbnormalState), no))
			{
				defence.StatusAilmentsBlock.SetBlockValue((Refer.AbnormalState)no, 0);
			}
		}
	}
	
	public void SetBaseAttackValue(InGameLeaderSkill leaderSkill)
	{
		// Advanced jobs use the raw base attack, with no town bonus.
		if( IsAdvancedJob() ) {
			baseAttackValue = unit.GetBaseAtk ();
		} else {
			baseAttackValue = (XorInt)Util.DtoI (unit.GetBaseAtk () * (1.0 + unit.TownAddAtkRate * (1.0 + leaderSkill.BuildingEffectUpRate)));
		}
	}

	// 飛んでいられる時間を上書き
	public void SetFlying(object[] args)
	{
		// args[0] is the boxed bool override flag and args[1] the boxed float time.
		bool isOver = (bool)args[0];
		float time = (float)args[1];
		this.isOverrideFlying = isOver;
		this.flyingTime = time;
	}

	public void PlayVoiceAction(int arg)
	{
		// The int is cast straight to the enum.
		SoundManager.VoiceType voice = (SoundManager.VoiceType)arg;
		PlayVoice(voice);
	}

	/// <summary>
	/// Picks one comma-separated entry at random with equal odds. An entry that is not an integer
	/// or is out of range plays nothing and is not retried, so "3,abc" plays voice 3 about half the
	/// time.
	/// </summary>
	public void PlayVoiceRandom(string arg)
	{
		if(string.IsNullOrEmpty(arg))
		{
			return;
		}

		string [] array = arg.Split(',');
		int select = -1;
		if (array != null)
		{
			select = UnityEngine.Random.Range(0, array.Length);
		}
	
		if( (select > -1) && (select < array.Length) )
		{
			int voicetype = 0;
			bool parse = int.TryParse(array[select], out voicetype);
			if(parse)
			{
				if(voicetype > -1 && voicetype < 53) //SoundManager.VoiceTypeの要素数
				{
					SoundManager.VoiceType voice = (SoundManager.VoiceType)voicetype;
					PlayVoice(voice);
				}
			}
		}
	}

	/// <summary>
	/// A weapon-specific run SE from the extend data takes priority. Otherwise the default data for
	/// CurrentWeaponSubType supplies the effect SE, if it has one.
	/// </summary>
	public void PlayRunSE()
	{
		if (unit == null)
		{
			return;
		}
		if (unit.Card == null)
		{
			return;
		}
		if(!Singleton<SoundManager>.IsValid())
		{
			return;
		}

		CardModel.Param.ExtendData extendData = GetExtendData();
		if(extendData != null && string.IsNullOrEmpty(extendData.runSE) == false)
		{
			// 武器別拡張SE再生
			Singleton<SoundManager>.I.PlaySplitSE(extendData.runSE, false);
		}
		else
		{
			//プレイヤーの場合は、武器種別から該当のものを取る
			CardModel.Param.DefaultData defaultData = unit.Card.GetDefaultData(CurrentWeaponSubType);

			if(defaultData != null)
			{
				if(string.IsNullOrEmpty(defaultData.runEffectSE) == false)
				{
					Singleton<SoundManager>.I.PlaySE(defaultData.runEffectSE, false);
				}
			}
		}
	}

	/// <summary>
	/// Only in tower time attack or tournament mode, and it advances the floor by exactly one.
	/// </summary>
	public void RelayQuest2DDirection()
	{
		if(!Singleton<InGameManager>.IsValid())
		{
			return;
		}

		if(Singleton<InGameManager>.I.IsTowerTimeAttack || Singleton<InGameManager>.I.IsTournament)
		{
			Singleton<InGameManager>.I.UpdateTowerAttackFloor(Singleton<InGameManager>.I.TowerAttackFloorLevel + 1);
		}
	}
}
