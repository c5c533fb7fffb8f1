/*
 * Provides the action-side behaviour of a character: sensor-area display, weapon-attribute bit
 * masks, checks for whether thinking is stopped, placing a box attack at a target, monster advice,
 * barrier damage rules, monster-id checks, sword-beam firing, status colours and status lookup.
 * Action events pass `object[]` argument lists into methods such as `SkipCurrentAction`,
 * `ShowCutIn` and `ProtectStatusDuringAction`. `SkipCurrentAction` asks
 * `SatisfyActionSkipCondition` for a target index and then applies it one frame later through a
 * coroutine. The `m_tapLoop*` fields are shared state. Conditions 13 and 14 set and clear them,
 * `OnTapLoopSkill` changes them on a short tap, and `OnActionHandleCoopEvent` does the same when a
 * remote packet arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*	@file
	@~english
	@brief Character (MonoBehavior)

   To stage objects that controlled by the object state machine
	@ ~ Japanese
	@note オブジェクトステートマシーンによって制御されるステージオブジェクト
*/
public partial class Character : StageObject {

	/// <summary>
	/// Empty in this class, so calling it does nothing unless a subclass overrides it.
	/// </summary>
	public virtual void SetInvalidChangeTime(float time)
	{

	}

	public virtual void PopEnemyFromAttack(int key, Transform t)
	{

	}

	/*
	@~ Japanese
	追尾弾を無効にするか
*/
	public virtual bool IsInvalidChaseBullet()
	{
		// The default is that chasing bullets stay valid. Only an override can switch them off.
		return false;
	}

	/*
	@~ Japanese
	索敵範囲の表示非表示を切り替え
*/
	protected void SetVisibleSensorArea(bool enable)
	{
		if (SensorArea != null) {
			// Changes only whether the renderer draws. The sensor object stays active, whereas
			// SetActiveSensorArea switches off the whole GameObject.
			SensorArea.renderer.enabled = enable;
		}
	}

	/*
	@~ Japanese
	索敵範囲のオブジェクトを表示非表示を切り替え
*/
	protected void SetActiveSensorArea(bool active)
	{
		if (SensorArea != null) {
			// Deactivating the GameObject turns off all its components, not just the visible area.
			SensorArea.gameObject.SetActive(active);
		}
	}

	/*
	@~ Japanese
	隠れ状態変更処理（規定の値で補正する）
*/
	protected void OnSensorUpValueForSneakChanged(float value)
	{
		if (SensorArea != null) {
			// Adds to the base radius, not to the current one, so repeated calls never stack. For
			// example, a base of 5 and a value of 2 give 7 each time.
			SensorArea.radius = GetSensorRadius() + value;
		}
	}

	protected void UpdateSensorAreaForSneak()
	{
		if (SensorArea != null) {
			// Same rule as above, but uses the stored SensorUpValueForSneak instead of a passed
			// value.
			SensorArea.radius = GetSensorRadius() + SensorUpValueForSneak;
		}
	}

	/*
	@~ Japanese
	索敵範囲の色を変更
*/
	protected void SetSensorAreaColor(UnityEngine.Color color)
	{
		if (SensorArea != null) {
			// Renderer.material gives this renderer its own material instance, so other objects
			// that share the original material keep their colour.
			SensorArea.renderer.material.color = color;
		}
	}

	/*
	@~ Japanese
	キャラクターにデスウエポンを無効とするアトリビュートを付与
*/
	public void SetNoDeadlyWaponAtb(int atb)
	{
		// Sets one bit per attribute, and later calls OR more bits in. The `& 31` keeps the shift
		// in 0..31: atb 3 sets bit value 8, and atb 35 also maps to 3 and sets the same bit.
		deadlyWeaponAtb |= 1 << (atb & 31);
	}
	
	/*
	@~ Japanese
	キャラクターにデスウエポンを無効とするアトリビュートを削除
*/
	public void ResetDeadlyWeaponAtb()
	{
		// Clears every attribute bit at once. No per-attribute removal exists.
		deadlyWeaponAtb = 0;
	}
	
	/*
	@~ Japanese
	キャラクターにノーダメージを無効とするアトリビュートを付与
*/
	public void SetNoDamageWeaponAtb(int atb)
	{
		// Same bit scheme as SetNoDeadlyWaponAtb, but on a separate mask. Atb 0 sets value 1.
		noDamageWeaponAtb |= 1 << (atb & 31);
	}
	
	/*
	@~ Japanese
	キャラクターにノーダメージを無効とするアトリビュートを削除
*/
	public void ResetNoDamageWeaponAtb()
	{
		noDamageWeaponAtb = 0;
	}

	/*
	@~ Japanese
	現在思考がストップしているかどうか
*/
	public virtual bool IsDisableThinking()
	{
		// The checks run in order and the first true one wins. Death, a bad status, prediction, an
		// active auto support skill and finally the state's own flag each stop thinking.
		if (IsDead()) {
			return true;
		}
		if (IsDisableThinkingByBadStatus()) {
			return true;
		}
		if (IsPredactionUnableAct()) {
			return true;
		}
		if (IsAutoSupportSkillActive) {
			return true;
		}
		return IsDisableThinkingState();
	}

	/**
	@~ Japanese
	思考状態じゃなかったらTrue
	@return Bool
 */
	protected bool IsDisableThinkingState()
	{
		// The `as` cast yields null for a state that is not a CharacterState, and a null state
		// counts as thinking disabled.
		CharacterState s = StateContext.CurrentState as CharacterState;

		return (s == null) || (s.IsThinkingValid() == false);
	}

	/**
	@~ Japanese
	Hate情報クリア
	@param none
	@return none
 */
	protected void ClearHateMap()
	{
		HateMap.Clear();
	}

	public virtual void OnStartGetObjectNear() {

	}

	/*
	@~ Japanese
	クエストの見た目上の大きさ	
	@attention クエスト側で指定したスケールを反映させるため、専用の高さ取得インタフェースを用意する
*/
	public float GetQuestHeight() {
		// 高さにクエストのスケールを反映させる
		if(IsEnemy()) {
			// Only enemies are scaled by the quest's scale. For example, a Height of 3 with a
			// scale of 1.5 gives 4.5, while other characters return Height unchanged.
			return Height * stageEnemyData.param.scale;
		}
		return Height;
	}

	/// <summary>
	/// Builds a standalone box collision for one attack and places it at the target. It returns
	/// null when the target is null or the collision cannot be created.
	/// </summary>
	public AttackCollision AttackToTarget(StageObject target,string hitId,AttackTable.Data attack = null)
	{
		if (target == null) {
			return null;
		}
		var attacker = this;
		if (attack == null) {
			// With no attack given, the character's current attack is used.
			attack = attacker.currentAttack;
		}
		var attackBoxCollision = AttackCollision.CreateAttackBoxCollision(attacker, attack,hitId,Vector3.zero,Vector3.one,string.Empty,0.1f);
		if (attackBoxCollision == null) {
			return null;
		}
		var stateAction = attacker.StateContext.CurrentState as CharacterStateAction;
		if (stateAction !=  null) {
			// Copies the skill id only while the character is in an action state, so hits from the
			// box can be tied to that skill.
			attackBoxCollision.skillId = stateAction.SkillId;
		}
		// 親子付けを解除
		attackBoxCollision.transform.SetParent(null, false);

		//自分のターゲットに置く
		Vector3 nextPos = CharacterUtility.CalcAttackCollisionPoint(target, attacker);
		
		// The height is forced to 2.5 whatever the computed point's height was. Only x and z come
		// from CharacterUtility.
		nextPos.y = 2.5f;
		attackBoxCollision.transform.position = nextPos;

		float defaultCollisionScale = 0.5f;
		float targetScale = CharacterUtility.CalcAttackTargetRadius(target, attacker);
		if (targetScale > 0.0f) {
			// Half the target radius becomes the horizontal size. For example, a radius of 4 gives
			// 2, and a radius of 0 or less keeps the 0.5 default.
			defaultCollisionScale = targetScale * 0.5f;
		}

		// Width and depth follow the target size, and the height is fixed at 5.
		Vector3 scale = new Vector3(defaultCollisionScale, 5f, defaultCollisionScale);
		attackBoxCollision.transform.localScale = scale;

		return attackBoxCollision;
	}

	protected void ChangeAmbientColorFlagOrdering(bool flag) {
		isChangeAmbientColor = flag;
	}

	/*
	@~ Japanese
	ブロック中演出を設定する (利用時は多重がけしないこと)
	@param none
	@return none
*/
	public virtual void SetupBlockTypeEffect() {}

	/*
	@~ Japanese
	ブロック演出を解除する
	@param none
	@return none
*/
	public virtual void StopBlockTypeEffect() {}

	/**
	@~ Japanese
	歩き、走り速度を設定
	@param speed 速度
	@return none
 */
	public void SetMoveSpeed(float speed)
	{
		MoveSpeed = speed;
	}

	/**
	@~ Japanese
	重力を設定
	@param gravity 重力
	@return none
 */
	public void SetGravity(bool gravity)
	{
		IsGravity = gravity;
	}

	/**
  	SEを鳴らす
	@param se SEのパス
*/
 	public virtual bool PlaySplitSE(string se)
	{
		// Returns false in this class. Only an override can report that a sound was played.
		return false;
	}

	
	/*
	@~ Japanese
	ダメージ範囲内にスキルが存在する
	@param none
	@return 
*/
	protected bool IsDamagePlayingSkill()
	{
		// True only when a revenge attack exists and is flagged as damageable.
		if(m_revengeAttack != null && m_revengeAttack.isDamageable) {
			return true;
		}
		return false;
	}

	/*
	@~ Japanese
	ターゲットが危険な攻撃をしている
	@param none
	@return 
*/
	public bool IsBlockDangerousAttack()
	{
		// ターゲットが危険な攻撃をしている
		if (m_blockParams.IsBlockDangerousAttack()) {
			// Defers entirely to the block parameters.
			return true;
		}
      	
		return false;
	}

		/**
	アクション用タイマーを開始
	@param actionTimer アクション用タイマー
	@param time 時間
	@return none
 */
	protected void StartActionTimer(ActionTimer actionTimer, float time)
	{
		// セット
		actionTimer.Setup(time);

		// リストに追加
		m_actionTimerList.Add(actionTimer);
	}

	protected void TelepotationMove(object[] args)
	{
		// Both entries must be boxed floats. Casting a boxed int or double to float throws
		// InvalidCastException.
		float distance	= (float)args[0];
		float moveSpeed	= (float)args[1];

		SetTeleportationMoveAction(distance, moveSpeed);
		return;
	}

	/* アドバイス表示イベント
	@~Japanese
	@param _conditionCategory バリエーション名
	@param _target モンスタ名orスキル名
	@return none
	*/
	public void UpdateMonsterAdvice(
		MonsterAdvice.ConditionCategory _conditionCategory,
		string _target = null)
	{
		// 表示頻度取得
		int frequencyLevel = Singleton<InGameManager>.I.monsterAdvice.GetShowFrequencyLevel();
		// A level of -1 means this field shows no advice, so no counters change.
		if(frequencyLevel == -1)
		{
			// このフィールドではアドバイスは出ない
			return;
		}
		
		// データ取得
		MonsterTable.Data monsterData = GetMonsterData();
		// Find returns the first advice entry whose condition matches the category.
		if(monsterData != null && monsterData.adviceInfo != null)
		{
			// シチュエーションのデータを取得
			QuestGenerateModel.MonsterAdviceParam param =
				monsterData.adviceInfo.Find(i => i.condition == (int)_conditionCategory);
			if(param != null
				&& param.IsSatisfyTarget(_target))
			{
				// The satisfied count grows every time the target matches, even when nothing is
				// shown. ResetStatus runs only after a successful show, so counting restarts from
				// there.
				param.SatisfiedCountUp();
				
				// 条件を満たしているか判定
				if(param.CanShow(frequencyLevel)
					&& Singleton<InGameManager>.I.monsterAdvice.SetMonsterAdvice(param))
				{
					// 次回表示のためリセット
					param.ResetStatus();
				}
			}
		}
	}

	public void UpdateMonsterAdviceFromAI(int _conditionCategory) {
		// The AI passes the category as an int. No target is given, so `_target` stays null.
		UpdateMonsterAdvice((MonsterAdvice.ConditionCategory)_conditionCategory);
	}

	/*
	@~ Japanese
	HPバーの色を変更
*/
	protected override void SetHpBarColor() {

		// 敵チーム
		if(InGameDefines.IsEnemyTeam(TeamID)) {

			// Enemy-team bars take the global enemy HP colour, and all other teams keep the base
			// class colour.
			hpBar.color = Singleton<GlobalDataManager>.I.GetDefaultColor(GlobalDataManager.ColorType.EnemyHp);
		}
		// 敵以外
		else {

			base.SetHpBarColor();
		}

	}


	/*
	@~ Japanese
	ダメージのデリゲートを呼び出し
*/
	private void AnyDamageProcess(DamageData damage)
	{
		// ステージオブジェクトはNULLかもしれない
		StageObject attacker = null;
		
		// DOTなどのノーマルダメージがあり得る
		if(damage != null) {

			// 攻撃者
			if (damage.Attacker != null) {
				
				// 召喚者
				attacker = damage.Attacker.SummonsOwner ?? damage.Attacker;
			}
			
			else {
				// With no direct attacker, the source recorded for bad-status damage is used
				// instead, which may itself be null.
				attacker = damage.BadStatusDamageAttacker;
			}
			
			// 呼び出し
			if(onDamageProcess != null) {
				// The delegate is invoked only for non-null damage. A summon's hits are credited
				// to its owner through SummonsOwner.
				onDamageProcess(this, attacker, damage);
			}
		}
	}

	//射撃のランダム遅延時間を設定
	public void ShootDelay(object[] args) {

		// Expects two boxed floats, a lower and an upper bound, which GetShootDelay later draws
		// between.
		shootRandomDelayStartTime = (float)args[0];
		shootRandomDelayEndTime = (float)args[1];
		
	}
	
	//射撃の遅延時間をランダムに取得
	private float GetShootDelay() {

		// The float overload of Random.Range can return either bound. For example, 0.2 and 0.5
		// give a delay from 0.2 to 0.5.
		return Random.Range(shootRandomDelayStartTime,shootRandomDelayEndTime);

	}
	
	//バリアによるダメージ処理
	private void SetBarrier(CharacterStatusDamageBarrierBase damageBarrier,DamageData damage,ref bool cancelDamage,ref float elementDamageCutRate)
	{
		// The barrier's OnDamage result decides what happens to this hit. States not listed below
		// leave the damage untouched.
		CharacterStatusDamageBarrierBase.DamageState status = (CharacterStatusDamageBarrierBase.DamageState)damageBarrier.OnDamage(damage);
		switch (status) {
			// A guard also cancels the damage, so the caller receives both flags.
			case CharacterStatusDamageBarrierBase.DamageState.CancelDamageAndGurd : 
				damage.IsGuard = true;
				cancelDamage = true;
				break;
			case CharacterStatusDamageBarrierBase.DamageState.CancelDamage : 
				cancelDamage = true;
				break;

			case CharacterStatusDamageBarrierBase.DamageState.DamageOnePoint : 
				// The one-point outcome is delegated to the damage object.
				damage.SetPerfect(this);
				break;

			case CharacterStatusDamageBarrierBase.DamageState.DamageCut : 
				if(InGameUtility.IsActionSkill(damage.SkillId)) {
					// Scales the damage by the barrier's rate. For example, 1000 × 0.6 gives 600.
					// The element cut rate is increased (`+=`) by 1 minus the element rate, so a
					// rate of 0.7 adds 0.3, and several barriers accumulate.
					damage.DamageValue = Util.Ftoi(damage.DamageValue * damageBarrier.SkillDamageRate());
					elementDamageCutRate += (1.0f - damageBarrier.SkillElementDamageRate());
				} else {
					damage.DamageValue = Util.Ftoi(damage.DamageValue * damageBarrier.NormalDamageRate());
					elementDamageCutRate += (1.0f - damageBarrier.NormalElementDamageRate());
				}
				break;

			case CharacterStatusDamageBarrierBase.DamageState.FixDamage : 
				// Only sets a flag here. Later damage code must read it.
				damage.IsFixDamageBarrier = true;
				break;
		}
	}
	
	/*
	@~ Japanese
	エピックモンスター判定
*/
	public bool IsEpicMonster
	{
		get
		{
			// monsterId is nullable, and an unset id counts as not epic.
			if(stageEnemyData.param.monsterId == null)
			{ return false; }
			
			return IsEpicMonsterId((int)stageEnemyData.param.monsterId);
		}
	}

	/**
	@~Japanese
	エピックモンスター判定
	@param monsterId モンスターID
	@return エピックモンスターならTrue
	*/
	public static bool IsEpicMonsterId(int monsterId) {
			
		// Only the four ids listed count as epic, and any other id returns false.
		switch(monsterId)
		{
			case 10090000:
			case 10090020:
			case 10090030:
			case 20090000:
			{
				return true;
			}
			default:
			{
				return false;
			}
		}
	}



	/*
	@~ Japanese
	フェンリル判定
*/
	public bool IsFenrirKr
	{
		get
		{
			// A missing enemy data object or an unset id gives false before the comparison with
			// the class constant.
			if(stageEnemyData == null) { return false; }
			if(stageEnemyData.param.monsterId == null)
			{ return false; }
			
			return ((int)stageEnemyData.param.monsterId == MONSTER_ID_FENRIR);
		}
	}
	public bool IsKujataKr
	{
		get
		{
			if(stageEnemyData == null) { return false; }
			if(stageEnemyData.param.monsterId == null)
			{ return false; }
			
			return ((int)stageEnemyData.param.monsterId == MONSTER_ID_KUJATA);
		}
	}
	public bool IsHydraKr
	{
		get
		{
			if(stageEnemyData == null) { return false; }
			if(stageEnemyData.param.monsterId == null)
			{ return false; }
			
			return ((int)stageEnemyData.param.monsterId == MONSTER_ID_HYDRA);
		}
	}
	public bool IsOmegaKr
	{
		get
		{
			if(stageEnemyData == null) { return false; }
			if(stageEnemyData.param.monsterId == null)
			{ return false; }
			
			return ((int)stageEnemyData.param.monsterId == MONSTER_ID_OMEGA);
		}
	}

	public bool IsKaijuKr
	{
		get
		{
			if(stageEnemyData == null) {
				return false;
			}
			if(stageEnemyData.param.monsterId == null)
			{ return false; }
			
			// Two separate ids both count as this monster.
			return ((int)stageEnemyData.param.monsterId == MONSTER_ID_KAIJU) || ((int)stageEnemyData.param.monsterId == MONSTER_ID_KAIJU2);
		}
	}


	public bool IsSpeedAdjustedKr
	{
		get 
		{	
			// True for either of these two monster kinds.
			return IsHydraKr || IsKaijuKr;
		}
	}

	/*	@~Japanese
		剣ビーム(プレイヤー)発射
		@param skillId スキルID
		@return なし
	*/
	public void ShootKRSwordBeam(int skillId)
	{
		// Either the repeating status or the one-shot status allows firing. If both are missing,
		// nothing happens.
		CharacterStatus cs1 = GetStatus(Refer.Status.KRSwordBeam);
		CharacterStatus cs2 = GetStatus(Refer.Status.KRSwordBeamOneShot);
		if(cs1 == null && cs2 == null) {
			//ステータス無し
			return;
		}

		CharacterStateAction state = StateContext.CurrentState as CharacterStateAction;
		if(state == null) {
			return;
		}

		//アクションスキル時は弾発射しない
		if(IsActionSkill(state.SkillId)) {
			return;
		}
		//アドベンチャースキル時は弾発射しない
		if(state.SkillType == CharacterStateAction.SKILL_TYPE.ADVENTURE_SKILL) {
			return;
		}

		//プレイヤー以外は弾発射しない
		Player player = this as Player;
		if(player == null) {
			return;
		}

		PlayerStateAction stateP = state as PlayerStateAction;
		if(stateP == null) {
			return;
		}

		// A sword fires only with a special action skill. Bow, rod and rider lance always pass,
		// and any other weapon stops here.
		switch(EquipWeapon.type) {
		case Refer.WeaponType.Sword:
			//剣は特殊アクションスキル以外では弾発射しない
			if(IsSpecialActionSkill(skillId) == false) {
				return;
			}
			break;
		case Refer.WeaponType.Bow:
		case Refer.WeaponType.Rod:
		case Refer.WeaponType.RiderLance:
			//OK
			break;
		default:
			//対象外の武器は弾発射しない
			return;
		}

		CharacterStatusKRSwordBeam csKr = null;
		// When both statuses are present, the repeating one is preferred and the one-shot flag is
		// left untouched.
		if(cs1 != null) {
			csKr = cs1 as CharacterStatusKRSwordBeam;
		} else if(cs2 != null) {
			CharacterStatusKRSwordBeamOneShot csKrOneShot = cs2 as CharacterStatusKRSwordBeamOneShot;
			if(csKrOneShot.isShooted == true) {
				//1回でも撃ったら弾発射しない
				return;
			}
			csKr = cs2 as CharacterStatusKRSwordBeam;
			// The one-shot flag is set before firing, so every later call returns at the isShooted
			// check.
			csKrOneShot.isShooted = true;
		}
		if(csKr == null) {
			return;
		}

		// A special action skill uses the entry indexed by the charge mode, and -1 maps to entry
		// 0. For example, mode 2 uses element 2. All other cases use hitForBeam.
		if(IsSpecialActionSkill(skillId) && (csKr.hitForSpecialActionSkill != null)) {
			if(stateP.ActionChargeMode == -1) {
				player.KRShootSwordBeam(skillId, csKr.hitForSpecialActionSkill[0]);
			} else {
				player.KRShootSwordBeam(skillId, csKr.hitForSpecialActionSkill[stateP.ActionChargeMode]);
			}
		} else {
			player.KRShootSwordBeam(skillId, csKr.hitForBeam);
		}
	}




	/*		@~Japanese
			護衛対象モンスター判定
	*/
	public bool IsDefenseMonster()
	{

		//護衛クエストで護衛対象の場合
		if(Singleton<InGameManager>.I.IsDefenseMonsterQuest == true) {
			//1回目の判定
			if(defenseMonsterStateKr == -1) {
				// defenseMonsterStateKr caches the answer: -1 means not checked yet, 0 means no
				// and 1 means yes. The event target list is searched only on the first call during
				// a defense quest.
				defenseMonsterStateKr = 0;
				if((Singleton<InGameManager>.I.generate.eventTargetMonsterIdsKr != null)
				&& (Singleton<InGameManager>.I.generate.eventTargetMonsterIdsKr.eventType == InGameManager.QuestEventTypeKr.DEFENSE_MONSTER)
				&& (Singleton<InGameManager>.I.generate.eventTargetMonsterIdsKr.monsterIdsKr.Contains(monsterIdKr) == true)
				) {
					defenseMonsterStateKr = 1;
				}
			}
			if(defenseMonsterStateKr == 1) {
				return true;
			}
		}
		return false;
	}


	/*
	@~ Japanese
	アクションスキップ条件を判定
*/
	protected int SatisfyActionSkipCondition(object[] args,CharacterStateAction stateAction)
	{
		// The args layout is type, positive flag (1 means positive), condition value, then up to
		// three optional ints that default to -1. The result is the action index to jump to, or -1
		// for no jump.
		int actionSkipConditionType	= (int)args[0];
		bool positiveConditionOnly	= ((int)args[1] == 1);
		int conditionValue			= (int)args[2];
		int optionValue1			= (args.Length > 3) ? (int)args[3] : -1;
		int optionValue2			= (args.Length > 4) ? (int)args[4] : -1;
		int optionValue3			= (args.Length > 5) ? (int)args[5] : -1;
		int skipActionIndex			= 0;

		switch(actionSkipConditionType) {

			//直前のアクション
			case 0: {
				
				int prevActionId	= conditionValue;
				if( prevActionId > 0 )
				{
					PlayerStateAction playerStateAction = stateAction as PlayerStateAction;
					// Matches when the player's previous action skill equals the configured id. An
					// id of 0 or less never matches.
					if( prevActionId == playerStateAction.PrevActionSkillId )
					{
						return positiveConditionOnly ? skipActionIndex : -1;
					}
				}
			}	break;

			//アドベンチャースキル
			case 1: {
				
				// This case needs args[3]. It skips when the adventure skill stored under key 9
				// has an adParam below the condition value.
				skipActionIndex = (int)args[3];
				 
				QuestGenerateModel.AdventureSkill adventure_skill = Singleton<GlobalDataManager>.I.m_CurrentGeneratedQuest.GetAdventureSkill(9);
				if(adventure_skill != null && adventure_skill.adParam < conditionValue) {
					return positiveConditionOnly ? skipActionIndex : -1;
				}
			}	break;

			//HP条件
			case 2: {
				
				// args[3] is the comparer and args[4] the target index. The HP check treats the
				// condition value as a rate.
				AISystem.FloatComparer compareType	= (AISystem.FloatComparer)(int)args[3];
				skipActionIndex	= (int)args[4];

				if( this.CheckHpCondition( conditionValue, AISystem.ValueType.Rate, compareType ) ) {
					return positiveConditionOnly ? skipActionIndex : -1;
				}
			}	break;

			//スナイプモード
			case 3:
			{
				Player thisPlayer = this as Player;
				// For a Player, it jumps to index 0 only when the snipe mode equals the positive
				// flag. For any non-player it gives -1.
				if( thisPlayer == null || positiveConditionOnly != thisPlayer.IsSnipeMode() ) {
					return -1;
				}
				return skipActionIndex;
			}

			//ユーザー操作中
			case 4: {

				Player thisPlayer = this as Player;
				if( thisPlayer == null ) {

					return -1;
				}
				
				// In positive mode it jumps while the user is touching, and in negative mode while
				// they are not.
				return positiveConditionOnly ? (thisPlayer.IsNowUserTouching ? skipActionIndex : -1) : (thisPlayer.IsNowUserTouching ? -1 : skipActionIndex);
			}

			//ランダムスキップ
			case 5:
			{
				int nMinRnd			= conditionValue;
				int nMaxRnd			= optionValue1;
				
				// The int overload of Random.Range excludes the maximum. For example, 2 and 5 give
				// 2, 3 or 4. Drawing the action already playing gives -1, and min ≥ max falls
				// through to the default.
				if( nMinRnd < nMaxRnd ) {
					// 順番はランダム
					int nIndex = UnityEngine.Random.Range( nMinRnd, nMaxRnd );
					
					// 同じアクションにはならない
					if(stateAction.nowPlayingActionId == nIndex) {
						nIndex = -1;
					}
					return nIndex;
				}
			}	break;
			
			//スキップ
			case 6:
			{
				// Always jumps to index 0 whatever the flag.
				return 0;
			}

			//ループ回数
			case 7: {
				
				int needLoopCount = conditionValue;
				// The counter persists between calls. With a needed count of 3, calls one and two
				// give -1, and call three gives 0 and resets the counter.
				m_LoopCount++;
				if(m_LoopCount < needLoopCount) {
					return -1;
				}
				m_LoopCount = 0;

				return skipActionIndex;
			}

			//SP条件
			case 8: {
				
				Player player = this as Player;
				if(player == null) { break; }

				// SP must be greater than the condition value. optionValue1 selects how the value
				// is read.
				if(player.CheckSpCondition(conditionValue, (AISystem.ValueType)optionValue1, AISystem.FloatComparer.Greater)) {
					
					return positiveConditionOnly ? skipActionIndex : -1;
				}
			}	break;

			//接触キャラクター
			case 9: {
				
				// During coop synchronisation only the original or a standalone object checks this
				// condition, so copies get -1.
				bool isEnemyEffect	= IsOriginal || IsStandalone;
				
				// 同期中はオリジナルのみ判定
				if(CoopManager.IsSynchronize && isEnemyEffect == false) {
					return -1;
				}

				// The condition value is a bit mask of object types. For example, type 2 is bit
				// value 4, and a mask of 6 accepts types 1 and 2.
				if(targetObject != null
				&& ((1 << (int)targetObject.stageObjectType) & conditionValue) != 0) {
					return positiveConditionOnly ? skipActionIndex : -1;
				}
			}	break;

			//全員捕獲
			case 10: {
				Monster monster = this as Monster;
				if(monster == null) { break; }
				
				int catchObjectIndex = conditionValue;
				CatchParam pcc = monster.GetCatchParam(catchObjectIndex);
				if(pcc == null) {
					return -1;
				}
				if(pcc.Characters != null && pcc.Characters.Count > 0) {
					// The jump index here comes from optionValue1, not from the default 0.
					return positiveConditionOnly ? optionValue1 : -1;
				}
			}	break;

			//ステータス所持
			case 11: {

				// optionValue1 sets the index when it is positive. Otherwise the index is 0.
				int skipActionIndex1 = (optionValue1 <= 0) ? skipActionIndex : optionValue1;
				 
				if(GetStatus((Refer.Status)conditionValue)) {
					return positiveConditionOnly ? skipActionIndex1 : -1;
				} else {
					return positiveConditionOnly ?  -1 : skipActionIndex1;
				}
			}

			//盾レベル
			case 12: {
				Player player = this as Player;
				if(player == null) {
					break;
				}

				// Checks the shield level for an exact match. Non-players fall through to the
				// default.
				if(player.GetShieldLevel() == conditionValue) {
					return positiveConditionOnly ? skipActionIndex : -1;
				} else {
					return positiveConditionOnly ? -1 : skipActionIndex;
				}
			}


			//タップループ登録
			case 13: {

				// Subscribes to short taps only once per registration, so repeated loops do not
				// add duplicate handlers.
				if(!m_tapLoopRegistered) {
					UserController uController = controller as UserController;
					if(uController != null) {
						uController.OnShortTapDelegate += OnTapLoopSkill;
					}
				}

				m_tapLoopNeedSp = conditionValue;			//消費SP(正なら固定値、負なら現在スキルのスキルSP、0なら無し)
				m_tapLoopIndex = optionValue1;
				m_tapLoopMax = optionValue2;
				m_tapLoopCancelIndex = optionValue3;
				m_tapLoopRegistered = true;
				m_tapLoopTapped = false;
				// The count rises on every loop pass, and OnTapLoopSkill compares it with
				// m_tapLoopMax. Returning -1 lets the action run on.
				m_tapLoopCount ++;
				return -1;//if不成立時:最後まで繰り返す
			}



			//タップループ解除
			case 14: {

				// Unsubscribes first, so taps arriving after the loop ends are ignored.
				if(m_tapLoopRegistered) {
					UserController uController = controller as UserController;
					if(uController != null) {
						uController.OnShortTapDelegate -= OnTapLoopSkill;
					}
				}
				bool isTapLoop = false;
				if(m_tapLoopRegistered) {
					if(m_tapLoopIndex < 0) {
						//ループ後の遷移が無い場合
						isTapLoop = ((positiveConditionOnly == m_tapLoopTapped));
					}
				}
				m_tapLoopRegistered = false;
				// A loop that ends without a tap resets the count. A tapped loop keeps counting
				// toward the maximum.
				if(m_tapLoopTapped == false) {
					//タップしなかった場合はループ終了でリセットする
					m_tapLoopCount = 0;
				}
				m_tapLoopTapped = false;

				int skipActionIndex2 = (optionValue1 <= 0) ? 0 : optionValue1;
				 
				if(isTapLoop) {
					return skipActionIndex2;
				} else {
					return -1;
				}
			}

			//チャレンジャー条件
			case 15: {
				Player player = this as Player;
				if(player == null) {
					break;
				}
				// In positive mode it jumps while the changer is switching, and in negative mode
				// otherwise.
				if(player.IsChangingChanger()) {
					return positiveConditionOnly ? skipActionIndex : -1;
				} else {
					return positiveConditionOnly ? -1 : skipActionIndex;
				}
			}
		}
		// This is the result when no case decided. Positive mode gives -1, and negative mode jumps
		// to index 0.
		return positiveConditionOnly ? -1 : skipActionIndex;
	}

	/*
	@~ Japanese
	アクションをスキップ
*/
	public void SkipCurrentAction(object[] args)
	{
		if(StateContext == null) {
			return;
		}

		CharacterStateAction stateAction = StateContext.CurrentState as CharacterStateAction;
		
		if(stateAction != null) {

			// 条件判定
			int nAction = SatisfyActionSkipCondition(args,stateAction);
			// Index 0 is a valid jump, and only negative results mean no skip.
			if(nAction >= 0) {

				// 同フレームでキャンセルが実行されると不具合が生じるので次フレームでスキップ
				StartCoroutine(SkipCurrentAction(stateAction, nAction));
			}
		}
	}

	/*
	@~ Japanese
	発動回数制限のあるステータスの使用回数を消費する
*/
	public void UseSkillUpTimesStatus()
	{
		// Each listed status present on the character uses one charge. Its action-skill-start hook
		// runs only when UseOnce reports success.
		foreach(var refer in CharacterStatusSkillUpTimes.SkillUpTimesEffectIds)
		{
			CharacterStatusSkillUpTimes statusSkillUpTimes = GetStatus(refer) as CharacterStatusSkillUpTimes;
			if(statusSkillUpTimes == null)			continue;

			if( statusSkillUpTimes.UseOnce() )
			{
				statusSkillUpTimes.OnActionSkillStart();
			}
		}
	}

	/*
	@~ Japanese
	次フレームでアクションをスキップ
*/
	public void SkipCurrentActionTuck(CharacterStateAction stateAction, int index)
	{
			// Starts the same delayed skip without checking any condition first.
			StartCoroutine( SkipCurrentAction(stateAction, index) );
	}

	/*
	@~ Japanese
	アクションをスキップ
*/
    public IEnumerator SkipCurrentAction(CharacterStateAction stateAction, int index)
	{
		// Waits one frame. After that, the skip runs only if the character is still in the Action
		// state, so a skip is not applied after the state has changed.
		yield return null;

		IState nowState = StateContext.CurrentState;

		if(	(stateAction != null) &&
			(nowState != null) && (nowState.GetID() == (int)States.Action)) {
			stateAction.SkipCurrentAction(index);
		}
	}

	/*
	@~ Japanese
	アクションをスキップし、アニメーションを先頭に戻す
*/
	public void SkipCurrentActionAnimationReset(int actionIndex)
	{
		CharacterStateAction stateAction = StateContext.CurrentState as CharacterStateAction;
		if(stateAction != null) {
			//スキップは次のフレームに行う。
			StartCoroutine( SkipCurrentActionAnimationReset(stateAction, actionIndex) );
		}
	}

	/*
	@~ Japanese
	アニメーションを先頭に戻しスキップ
*/
	public IEnumerator SkipCurrentActionAnimationReset(CharacterStateAction stateAction, int index)
	{
		yield return null;
		
		// Unlike the plain skip, this acts on whatever action state is current after the frame.
		// The captured state only has to be non-null.
		CharacterStateAction nowState = StateContext.CurrentState as CharacterStateAction;
		if((stateAction != null) && (nowState != null)) {
			nowState.SkipCurrentAction(index);

			// After the skip, the new action's legacy Animation clip is rewound to time 0 if the
			// index is in range.
			if(nowState.nowPlayingActionId < nowState.actions.Count) {
				string animName = nowState.actions[nowState.nowPlayingActionId].aot.currentActionObj.animeName;

				animation[animName].time = 0f;
			}
		}
	}

	/*
	@~ Japanese
	連打ループアクション用タップ
*/
	private void OnTapLoopSkill(Vector2 pos)
	{
		// Ignores taps outside a registered loop and any second tap in the same loop.
		if(m_tapLoopRegistered == false || m_tapLoopTapped == true) {
			return;
		}
		// The `||` operator short-circuits, so SP is not spent once the count exceeds the maximum.
		// With a maximum of 3, a fourth loop pass fails here.
		if(m_tapLoopCount > m_tapLoopMax || !UseTapLoopSp()) {
			//回数上限を超えたかSPを満たさなかったのでループを抜ける
			if(m_tapLoopCancelIndex >= 0) {
				// Marks the loop as tapped so further taps are ignored. It then jumps to the
				// cancel index, if one is set.
				m_tapLoopTapped = true;
				CharacterStateAction stateActionCancel = StateContext.CurrentState as CharacterStateAction;
				if(stateActionCancel != null) {
					StartCoroutine(SkipCurrentAction(stateActionCancel, m_tapLoopCancelIndex));
				}
				// Only the synchronised original sends the packet. Type 13 matches the
				// registration case, and `true` tells receivers this was a cancel.
				if(CoopManager.IsSynchronize && IsOriginal) {
					Coop_Model_ActionSkip tempModel = new Coop_Model_ActionSkip(0, 13, true);
					tempModel.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);
					Coop_Model_ActionSkip model = tempModel;
					Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_ActionSkip>(model);
				}
			}
			return;
		}
		
		//タップループ成功
		m_tapLoopTapped = true;
		//タップエフェクト
		PlayEffect(TapLoopEffectId, "Root", Vector3.zero);

		// On success it jumps to the loop index when one is set. Otherwise condition 14 later
		// reads m_tapLoopTapped.
		if(m_tapLoopIndex >= 0) {
			CharacterStateAction stateAction = StateContext.CurrentState as CharacterStateAction;
			if(stateAction != null) {
				StartCoroutine(SkipCurrentAction(stateAction, m_tapLoopIndex));
			}
		}
		if(CoopManager.IsSynchronize && IsOriginal) {
			Coop_Model_ActionSkip tempModel2 = new Coop_Model_ActionSkip(0, 13, false);
			tempModel2.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(this);
			Coop_Model_ActionSkip model2 = tempModel2;
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_ActionSkip>(model2);
		}
	}
	/// <summary>
	/// A positive need is a fixed SP cost and a negative need uses the current skill's SP cost,
	/// while zero is free. Non-players always fail, which ends the loop.
	/// </summary>
	private bool UseTapLoopSp()
	{
		//タップループスキル
		Player player = this as Player;
		if(player == null) {
			return false;
		}
		//SP残量
		if(m_tapLoopNeedSp > 0) {
			//固定値
			if((int)player.Sp < m_tapLoopNeedSp) {
				// For example, a need of 20 with 15 SP fails, while 30 SP succeeds and leaves 10.
				return false;
			}
			//SP消費
			player.AddSp(-m_tapLoopNeedSp, false, false);
		} else if(m_tapLoopNeedSp != 0) {
			//スキルの消費SP
			int currentSkillId = GetCurrentSkillId();
			if(player.HasSkillSp(currentSkillId) == false) {
				return false;
			}
			//SP消費
			player.UseActionSkillSp(currentSkillId, true, false);
		}
		return true;
	}
	//タップループ用
	private void ResetTapLoopAction()
	{
		// Unsubscribes only when registered, then clears the loop state, including the count that
		// condition 14 keeps after a tap.
		if(m_tapLoopRegistered) {
			UserController uController = controller as UserController;
			if(uController != null) {
				uController.OnShortTapDelegate -= OnTapLoopSkill;
			}
		}
		m_tapLoopRegistered = false;
		m_tapLoopTapped = false;
		m_tapLoopCount = 0;
	}

	/*
	@~ Japanese
	アクションスキップのネットワーク受信ハンドル
*/
	public void OnActionHandleCoopEvent(Coop_Model_ActionSkip model)
	{
		// Only tap-loop packets are handled. Marking the loop as tapped stops local taps from
		// acting a second time on the same loop.
		if(model.actionSkipConditionType == 13) {
			if(m_tapLoopRegistered == true) {
				m_tapLoopTapped = true;
				if(model.cancel) {
					if(m_tapLoopCancelIndex > 0) {
						CharacterStateAction stateAction = StateContext.CurrentState as CharacterStateAction;
						if(stateAction != null) {
							StartCoroutine(SkipCurrentAction(stateAction, m_tapLoopCancelIndex));
						}
					}
				} else {
					if(m_tapLoopIndex >= 0) {
						CharacterStateAction stateAction = StateContext.CurrentState as CharacterStateAction;
						if(stateAction != null) {
							StartCoroutine(SkipCurrentAction(stateAction, m_tapLoopIndex));
						}
					}
				}
			}
		}
	}

	/*
	@~ Japanese
	アクションの間、指定ステータスを保護する
*/
	protected void ProtectStatusDuringAction(object[] args)
	{
		// args[0] is the boolean flag, and each later entry is a boxed int status id that is
		// marked protected or unprotected.
		bool isProtected = (bool)args[0];

		for(int i=1;i<args.Length;i++) {
			m_StatusHolder.SetTargetStatus((Refer.Status)((int)args[i]), isProtected);
		}
	}

	/*
	@~ Japanese
	反撃アクションを開始
*/
	protected void StartRevengeAttack(object[] args)
	{
		// Created lazily and then reused, so later Start calls reset the same object.
		if(m_revengeAttack == null) {
			m_revengeAttack = new RevengeAttack();
		}
		m_revengeAttack.Start(this, args);
	}

	/*
	@~ Japanese
	反撃キャンセル
*/
	protected void SkipRevengeAttack(int index)
	{
		// Skips are ignored unless a revenge attack is active.
		if(IsActiveRevengeAttack()) {
			m_revengeAttack.SkipAction(index);
		}
	}

	/*
	@~ Japanese
	反撃アクションの間	
*/
	protected bool IsActiveRevengeAttack()
	{
		if((m_revengeAttack != null) && (m_revengeAttack.isActive == true)) {
			return true;
		}
		return false;
	}

	/**
	@~ Japanese
	アクション終了時処理
	@param skillId スキルID
	@return none
*/
	public virtual void OnFinishAction(int skillId)
	{
		// By default, finishing any action returns the character to idle.
		Idle(false);
	}

	/**
	@~ Japanese
	CutIn表示
	@param none
	@return none
*/
	protected void ShowCutIn(object[] args)
	{
		int spriteId		= (int)args[0];
		int bgId		= (int)args[1];
		string msg 	= (string)args[2];
		float viewTime = (float)args[3];
		// A boxed Vector3 must be unboxed as Vector3 before it converts to Vector2, which drops z.
		// Unboxing directly to Vector2 would throw.
		Vector2 charaImgOffset = (Vector2)(Vector3)args[4];
		Vector2 charaImgScale = (Vector2)(Vector3)args[5];
		float slashDeg = (float)args[6];
		float sizeDeg = (float)args[7];
		float posY = (float)args[8];

		StartCutInUI(spriteId,bgId,msg,viewTime,charaImgOffset,charaImgScale,slashDeg,sizeDeg,posY);
		
		return;
	}

	/**
	@~ Japanese
	CutIn表示開始
	@param none
	@return none
*/
	protected void StartCutInUI(int spriteId,int bgId,string msg,float  viewTime,Vector2 charaImgOffset,Vector2 charaImgScale, float slashDeg, float sizeDeg, float posY )
	{
		Singleton<InGameManager>.I.InGameUI.PlayCutInUpper(spriteId,bgId,msg,viewTime,charaImgOffset,charaImgScale,slashDeg,sizeDeg,posY);
		return;
	}

	/*
	@~ Japanese
	カゴ発動中に着地した敵弾を削除するかのフラグを設定
*/
	protected void SetDeleteCageBulletFlag(bool enable)
	{
		IsDeleteCageBullet = enable;
	}






	//-----------------------------
	//デバフ

	/**
	@~ Japanese
	下方補正の状態異常か?
	@param statusId　ステータスID
	@return Bool
*/
	public static bool IsDownStatus(Refer.Status statusId)
	{
		// A linear scan that returns true on the first match.
		int count = Util.Size(downStatuses);
		for(int i=0;i<count; i++) {
			if(downStatuses[i] == statusId) {
				return true;
			}
		}
		return false;
	}


	public Refer.Status AbnormalStateToStatus(Refer.AbnormalState abnormalStateId)
	{
		// Abnormal states not listed here map to Status.None.
		switch(abnormalStateId) {
			case Refer.AbnormalState.Flame:			{ return Refer.Status.Burning; }
			case Refer.AbnormalState.Slow:			{ return Refer.Status.SpeedDown; }
			case Refer.AbnormalState.Shock:			{ return Refer.Status.Shock; }
			case Refer.AbnormalState.DontMove:		{ return Refer.Status.DontMove; }
			case Refer.AbnormalState.Poison:			{ return Refer.Status.Poison; }
			case Refer.AbnormalState.Dark:			{ return Refer.Status.Darkness; }
			case Refer.AbnormalState.Freeze:			{ return Refer.Status.Freeze; }
			case Refer.AbnormalState.SpPoison:		{ return Refer.Status.SpPoison; }
			case Refer.AbnormalState.Sleep:			{ return Refer.Status.Sleep; }
			case Refer.AbnormalState.Confusion:		{ return Refer.Status.Confusion; }
			case Refer.AbnormalState.DevilFreeze:	{ return Refer.Status.DevilFreeze; }
			case Refer.AbnormalState.ChocolateCovered: { return Refer.Status.ChocolateCovered; }
			case Refer.AbnormalState.HpSpControl: { return Refer.Status.HpSpControl; }
			case Refer.AbnormalState.Infect: { return Refer.Status.Infect; }
			case Refer.AbnormalState.Stickiness: { return Refer.Status.Stickiness; }
			case Refer.AbnormalState.SkillBan: { return Refer.Status.SkillBan; }
			case Refer.AbnormalState.TimeScale: { return Refer.Status.TimeScale; }
			case Refer.AbnormalState.TimeStop: { return Refer.Status.TimeStop; }

			case Refer.AbnormalState.SuperiorSleep: { return Refer.Status.SuperiorSleep; }
			case Refer.AbnormalState.SuperiorFlame: { return Refer.Status.SuperiorBurning; }
			case Refer.AbnormalState.LockOn: { return Refer.Status.LockOn; }
			case Refer.AbnormalState.Dominant: { return Refer.Status.Dominant; }
			case Refer.AbnormalState.SuperiorFaint: { return Refer.Status.SuperiorFaint; }

			case Refer.AbnormalState.DebuffAtkDown: { return Refer.Status.DebuffAtkDown; }
			case Refer.AbnormalState.DebuffDefDown: { return Refer.Status.DebuffDefDown; }
			case Refer.AbnormalState.DebuffAllElementDown: { return Refer.Status.DebuffAllElementDown; }
			case Refer.AbnormalState.DebuffSprDown: { return Refer.Status.DebuffSprDown; }
			case Refer.AbnormalState.DebuffAllStatusDown: { return Refer.Status.DebuffAllStatusDown; }
			case Refer.AbnormalState.DebuffParamDown: { return Refer.Status.DebuffParamDown; }
			case Refer.AbnormalState.DebuffHealEnhanceBlock: { return Refer.Status.DebuffHealEnhanceBlock; }

			case Refer.AbnormalState.DebuffWeakBlockDown: { return Refer.Status.DebuffWeakBlockDown; }
			case Refer.AbnormalState.WeakDebuffState: { return Refer.Status.WeakDebuff; }
		}
		return Refer.Status.None;
	}
	
	//---------------------------------
	
	public UnityEngine.Color StatusColor
	{
		get{	return _statusColor;	}
		set{	_statusColor = value;	}
	}
	
	//本当はUnity標準っぽくAddMaterialPropertyBlockを使ったほうが安定しそうではあるが
	public void SetStatusColor(MonoBehaviour owner,Color color)
	{
		// Entries are keyed by the owner's instance id, so each owner can later remove only its
		// own colour.
		statusColorStack.Add(owner.GetInstanceID(),color);
		UpdateStatusColor();
	}
	
	public void RemoveStatusColor(MonoBehaviour owner)
	{
		statusColorStack.Remove(owner.GetInstanceID());
		UpdateStatusColor();
	}
	
	protected void UpdateStatusColor()
	{
		// With no entries left, the method returns early, so the last colour shown stays in
		// StatusColor.
		if(statusColorStack == null ) return;
		
		int statusCount = statusColorStack.Count;
		if(statusCount <= 0) return;
		
		// The colour shown is the entry at the last position in the stack.
		Color color = (Color)statusColorStack[statusCount - 1];
		StatusColor = color;
	}

	//---------------------------------------------
	//ステータス

	/*
	@~ Japanese
	指定IDのキャラクターステータスを返す
*/
	public CharacterStatus GetStatus(Refer.Status statusId)
	{
		int statusIndex = (int)statusId;
		// Ids outside the array, including negative ones, give null instead of throwing.
		if(statusIndex < 0 || statusIndex >= statusList.Length) {
			return null;
		}
		return statusList[statusIndex];
	}

	/*
	@~ Japanese
	有効なステータスリストを返す
*/
	public CharacterStatus[] GetStatusList()
	{
		// Returns the field itself, so changes to the array affect this character.
		return statusList;
	}
}
