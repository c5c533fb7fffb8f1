/*
 * Drives a delayed copy of a player character. It records the owner's animation changes, position
 * samples, attacks and effects into queues stamped with the current stage time plus delayTime,
 * then replays each entry on a separate effect object once that time arrives. Setup must run
 * first: it reads the delay from the hit data, picks the idle, walk and run motions, and builds
 * the copy through SetupPersona, which creates the effect, copies clips and weapons, and empties
 * every queue. Update runs each frame: it waits out the respawn after OnDisable, tears the copy
 * down while the owner is hidden, and otherwise records and replays at most one due entry per
 * queue. Attacks and effects come in through AddAttackHistoryData and AddEffectHistoryData; in
 * co-op, replayed ones are broadcast when the owner is the original, and other sides skip
 * replaying them. PositionManager glides between move samples so the copy does not jump.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// シャドウクローンに付与する分身体
/// </summary>
public class KRShadowClonePersona : MonoBehaviour
{
	/// <summary>
	/// 過去の自分の状態を履歴として保存するクラス
	/// </summary>
	public class HistoryData {
		/// <summary>
		/// Stage time at which the entry becomes due; the Add and Update methods set it to
		/// GetNowTime plus delayTime, and each queue plays its head entry once GetNowTime reaches
		/// this value.
		/// </summary>
		public float timestamp;
	}
	/// <summary>
	/// One change of the owner's animation; speed comes from the owner's AnimationState, and
	/// isValidCharge both starts replay 0.1 s early and selects the 0.1 s crossfade.
	/// </summary>
	public class AnimHistoryData : HistoryData {
		public string name = string.Empty;
		public float speed;
		public bool isValidCharge;
	}
	public class MoveHistoryData : HistoryData {
		public Vector3 pos = Vector3.zero;
		public Quaternion rot = Quaternion.identity;
	}
	public class AttackHistoryData : HistoryData {
		public AttackHistoryData() {}
		/// <summary>
		/// Fills fields only when the packet type is Attack and attack data is present; otherwise
		/// the -1 and null defaults stay, IsAttack returns false and PlayAttackHistoryData does
		/// nothing with it.
		/// </summary>
		public AttackHistoryData(Coop_Model_KRShadowClonePersonaCrush model) {
			if (model.type != Coop_Model_KRShadowClonePersonaCrush.Type.Attack) return;

			var data = model.attack;
			if (data != null) {
				timestamp = data.timestamp;
				skillId = data.skillId;
				attackId = data.attackId;
				hit = data.hit;
				isRolling = data.isRolling;
			}
		}
		/// <summary>
		/// All three of skillId, attackId and hit must be set; the -1 and null defaults mark an
		/// empty entry.
		/// </summary>
		public bool IsAttack() {
			return skillId != -1 && attackId != -1 && hit != null;
		}

		public int skillId = -1;
		public int attackId = -1;
		public ActionObject.Hit hit = null;
		public bool isRolling = false;
	}
	public class EffectHistoryData : HistoryData {
		public EffectHistoryData() {}
		/// <summary>
		/// Fills fields only for an Effect packet with effect data; otherwise effect stays null and
		/// IsEffect returns false.
		/// </summary>
		public EffectHistoryData(Coop_Model_KRShadowClonePersonaCrush model) {
			if (model.type != Coop_Model_KRShadowClonePersonaCrush.Type.Effect) return;

			var data = model.effect;
			if (data != null) {
				timestamp = data.timestamp;
				effect = data.effect;
				hasExecutiveEffect = data.hasExecutiveEffect;
			}
		}
		/// <summary>
		/// An entry with no effect or a negative id is skipped entirely by PlayEffectHistoryData,
		/// neither played nor stopped.
		/// </summary>
		public bool IsEffect() {
			return effect != null && effect.id >= 0;
		}

		public ActionObject.Effect effect = null;
		public bool hasExecutiveEffect = false;
	}

	/// <summary>
	/// 分身体の位置を補完するクラス
	/// </summary>
	private class PositionManager
	{
		/// <summary>
		/// time is the length of the current glide in seconds, count the time elapsed within it,
		/// and rate their ratio from 0 to 1 used by GetPos and GetRot.
		/// </summary>
		private float time = 0f;
		private float count = 0f;
		private float rate = 0f;
		/// <summary>
		/// Set once count reaches time; GetPos and GetRot then return the end pose exactly instead
		/// of interpolating.
		/// </summary>
		private bool isAllival = false;
		/// <summary>
		/// Starts true so a fresh manager holds still until PlayMoveHistoryData clears it.
		/// </summary>
		public bool isPause = true;

		public bool IsAllival { get { return isAllival; } }

		private Vector3 startPos = Vector3.zero;
		private Quaternion startRot = Quaternion.identity;
		private Vector3 endPos = Vector3.zero;
		private Quaternion endRot = Quaternion.identity;

		/// <summary>
		/// Start and end are the same pose and the glide length is zero, so the copy sits at that
		/// pose; isPause keeps Update from advancing until a move sample is played.
		/// </summary>
		public void Setup(Vector3 pos, Quaternion rot)
		{
			SetStart(pos, rot);
			SetEnd(pos, rot);
			Reset(0f);
			isPause = true;
		}
		public void SetStart(Vector3 pos, Quaternion rot)
		{
			startPos = pos;
			startRot = rot;
		}
		public void SetEnd(Vector3 pos, Quaternion rot)
		{
			endPos = pos;
			endRot = rot;
		}

		/// <summary>
		/// Advances by the scaled 3D delta time. Example: time 0.09 with frames of 0.033 gives rate
		/// 0.367, then 0.733, then count 0.099 reaches 0.09 and the glide ends. With time zero the
		/// first unpaused call arrives at once, so count / time is never evaluated with a zero
		/// divisor.
		/// </summary>
		public void Update(bool pause = false)
		{
			if (pause || isAllival || isPause) return;

			count += Singleton<TimeManager>.I.DeltaTime3D;

			if (count >= time) {
				ForceAllive();
			}
			else {
				rate = count / time;
			}
		}
		/// <summary>
		/// Snaps to the end pose; PlayMoveHistoryData calls it to finish any unfinished glide
		/// before starting the next one.
		/// </summary>
		public void ForceAllive()
		{
			count = time;
			rate = 1f;
			isAllival = true;
		}
		/// <summary>
		/// Starts a new glide of the given length without touching the poses or isPause.
		/// </summary>
		public void Reset(float time)
		{
			this.time = time;
			count = 0f;
			rate = 0f;
			isAllival = false;
		}

		public Vector3 GetPos()
		{
			if (isAllival) return endPos;
			// Lerp clamps rate, and rate stays within 0 to 1 anyway because count below time is
			// divided by time.
			return Vector3.Lerp(startPos, endPos, rate);
		}
		public Quaternion GetRot()
		{
			if (isAllival) return endRot;
			return Quaternion.Lerp(startRot, endRot, rate);
		}
	}

	// 分身体の移動履歴保存間隔
	private static readonly float MOVE_HISTORY_SAVE_TIME = 0.1f;	// 0.1秒ごとに移動情報を保存
	/// <summary>
	/// 0.09 s; used when fewer than two move samples remain queued, so the glide finishes just
	/// before a following 0.1 s sample could arrive.
	/// </summary>
	private static readonly float MOVE_UPDATE_LERP_TIME = MOVE_HISTORY_SAVE_TIME * 0.9f;	// 1つ先の過去の移動情報を参照し、そこへ向かうまでの時間
	/// <summary>
	/// Update counts toward this only after OnEnable clears isExchangePause.
	/// </summary>
	private static readonly float EXCHANGE_WAIT_TIME = 0.7f;	// 担い手が復活するまで待機する時間

	private int							id = 0;							// 分身体ID
	private Player						player = null;					// 分身体の元の担い手
	private int							effectId = -1;					// 分身体の特殊エフェクトID
	private int							finishEffectId = -1;			// 分身体の終了時エフェクトID
	private bool						isSetupFlag = false;			// 初期化フラグ
	private EffectController			personaEffectController = null;	// 分身体のエフェクトコントローラ
	private Transform					personaTransForm = null;		// 分身体のトランスフォーム
	private GameObject					weapon = null;					// インスタンス化された武器
	private GameObject					weapon2 = null;					// インスタンス化された武器2本目
	private Animation					personaAnimation = null;		// 分身体のアニメーション管理
	private float						personaAnimationSpeedRate = 1f;	// 分身体のアニメーション速度
	private List<string>				animationNames = new List<string>();		// 分身体の使用するアニメーション名称リスト

	private List<AnimHistoryData>		animHistoryDataList = new List<AnimHistoryData>();	// アニメーション履歴リスト
	private float						moveHistorySaveCount = 0f;	// 移動履歴保存間隔のカウント加算
	private List<MoveHistoryData>		moveHistoryDataList = new List<MoveHistoryData>();	// 移動履歴リスト
	private List<AttackHistoryData>		attackHistoryDataList = new List<AttackHistoryData>();	// 攻撃履歴リスト
	private List<EffectHistoryData>		effectHistoryDataList = new List<EffectHistoryData>();	// エフェクト履歴リスト

	private PositionManager				positionMan = new PositionManager();	// 分身体の位置を補完するクラス
	/// <summary>
	/// Overwritten by Setup from hit.Num2; every queued entry's timestamp adds this value.
	/// </summary>
	private float						delayTime = 5f;					// 実際に行動が反映されるまでの遅延時間
	/// <summary>
	/// Name-to-Transform cache of the copy's hierarchy filled by SearchTransform; DestroyPersona
	/// empties it because the hierarchy is destroyed with the copy.
	/// </summary>
	private Dictionary<string, Transform>	transforms = new Dictionary<string, Transform>();	// トランスフォーム検索用リスト
	private string						idleAnimationName;				// 待機アニメーション名
	private string						walkAnimationName;				// 歩きアニメーション名
	private string						runAnimationName;				// 走りアニメーション名

	private List<EffectController>		effectControllerList = new List<EffectController>();						// エフェクト管理リスト

	private float						exchangeCount = 0f;				// 担い手復活までの待機時間カウント
	/// <summary>
	/// OnDisable sets both flags; OnEnable clears only the pause, so Update then counts
	/// exchangeCount toward EXCHANGE_WAIT_TIME and rebuilds.
	/// </summary>
	private bool						isExchange = false;				// 担い手復活中フラグ
	private bool						isExchangePause = false;		// 担い手復活中フラグ

	/// <summary>
	/// Last recorded owner animation name; a new AnimHistoryData is queued only when the current
	/// name differs, and PlayIdleAnimation resets it to idle.
	/// </summary>
	private string						prevOwnerAnimationName;			// 前回の実際のPlayerのアニメーション名
	/// <summary>
	/// Last name the copy crossfaded to; used to skip repeated names and to detect idle following
	/// walk or run.
	/// </summary>
	private string						prevPersonaAnimationName;		// 前回の分身体のアニメーション名

	public EffectController PersonaEffectController { get { return personaEffectController; } }

    //==================================================
    // public

	/// <summary>
	/// 初期化
	/// </summary>
	public void Setup(int id, Character owner, int effectId, int finishEffectId, AttackTable.HitData hit)
	{
		this.id = id;
		this.player = owner as Player;
		this.effectId = effectId;
		this.finishEffectId = finishEffectId;
		// Num2 is in milliseconds: 1500 becomes a delay of 1.5 s.
		this.delayTime = hit.Num2 * 0.001f; // 再生時間毎秒ミリ秒なので変換
		exchangeCount = 0f;
		isExchange = false;
		isExchangePause = false;

		personaAnimationSpeedRate = player.AttackSpeedRate;


		// Motions are chosen for the weapon subtype current at setup and feed PlayIdleAnimation
		// and the walk/run checks during replay.
		idleAnimationName = player.unit.GetIdleMotion(player.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame);
		walkAnimationName = player.unit.GetWalkMotion(player.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame);
		runAnimationName = player.unit.GetRunMotion(player.CurrentWeaponSubType, CardModel.Param.JobStyleScene.InGame);

		// The copy is built after the motion names it plays are known; isSetupFlag is set only
		// afterwards, so OnEnable and OnDisable do nothing before the first Setup completes.
		SetupPersona();

		isSetupFlag = true;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void SetupPersona()
	{
		// Any earlier copy is destroyed first so it is not left behind when rebuilding.
		if (ExistsPersona()) {
			DestroyPersona();
		}

		// Created under the player's transform, then marked unmanaged and not auto-destroyed so
		// that DestroyPersona decides when it goes away.
		personaEffectController = Singleton<EffectManager>.I.Create(effectId, player.transform);
		personaEffectController.isManaged = false;
		personaEffectController.IsAutoDestroy = false;

		// Clips and weapons are attached only when the effect has a child named persona; the
		// remaining steps still run without it.
		personaTransForm = personaEffectController.transform.FindChild("persona");
		if (personaTransForm != null) {
			personaAnimation = personaTransForm.GetComponent<Animation>();
			AttachAnimation();
			SetupWeapon();
		}
		// PlayIdleAnimation resets both previous-animation names to idle, so the first owner
		// animation that differs from idle is recorded as a change.
		PlayIdleAnimation();
		SetupPersonaTransform();
		ResetPersonaHistoryData();
		ResetLerpPosition();
	}

	/// <summary>
	/// トランスフォームの初期化
	/// </summary>
	private void SetupPersonaTransform()
	{
		if (ExistsPersona()) {
			Transform parent = player.myTransform;
			Transform my = personaEffectController.myTransform;
			// Moves the copy out of the player's hierarchy into FriendRoot so it no longer follows
			// the player and can trail behind on its own, starting at the player's pose.
			my.parent = Singleton<CharacterManager>.I.FriendRoot.transform;

			my.position = parent.position;
			my.rotation = parent.rotation;

			positionMan.Setup(parent.position, parent.rotation);
		}
	}

	/// <summary>
	/// 分身体の履歴データを初期化
	/// </summary>
	private void ResetPersonaHistoryData()
	{
		animHistoryDataList = new List<AnimHistoryData>();
		moveHistoryDataList = new List<MoveHistoryData>();
		attackHistoryDataList = new List<AttackHistoryData>();
		effectHistoryDataList = new List<EffectHistoryData>();

		// Starting the counter at the full interval makes the first frame of movement save a
		// sample immediately.
		moveHistorySaveCount = MOVE_HISTORY_SAVE_TIME;
	}

	/// <summary>
	/// 分身体の補完データを初期化
	/// </summary>
	private void ResetLerpPosition()
	{
		// Runs whether or not a copy exists, so positionMan starts from the player's current pose.
		positionMan.Setup(player.myTransform.position, player.myTransform.rotation);
	}
    //==================================================
    // MonoBehavior
	protected void OnEnable()
	{
		if (!isSetupFlag) { return; }
		// Lets Update resume counting the exchange wait; the copy itself is rebuilt later by
		// Update, not here.
		isExchangePause = false;
	}
	protected virtual void OnDisable()
	{
		if (!isSetupFlag) { return; }

		// Destroys the copy and starts the exchange wait; Update then waits until re-enabled and
		// until EXCHANGE_WAIT_TIME has passed before rebuilding.
		DestroyPersona();
		exchangeCount = 0f;
		isExchange = true;		// 担い手復活中フラグを立てる
		isExchangePause = true;	// 再度有効になるまで分身体の再生成を待機
	}
	public void OnCompleteWarpEffect()
	{
		// Rebuilds the copy at the player's current pose, discarding any queued history.
		SetupPersona();
	}

	// 分身体の終了時エフェクトを再生する
	public void PlayFinishEffect() {
		// エフェクト表示
		if (personaEffectController != null) {
			Transform tf = personaEffectController.myTransform;
			// Spawned at the copy's current world pose rather than at the player's.
			Singleton<EffectManager>.I.Create(finishEffectId, tf.position, tf.rotation);
		}
	}

	/// <summary>
	/// 破棄された時
	/// </summary>
	private void OnDestroy() {
		DestroyPersona();
		// Only the original player's side broadcasts the crush event in co-op, carrying bodyId and
		// the player's stage object id.
		if ( Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop && player.IsOriginal ){
			// 分身体クラッシュ通知発行
			var o = new Coop_Model_KRShadowClonePersonaCrush();
			o.bodyId = id;
			o.type   = Coop_Model_KRShadowClonePersonaCrush.Type.Crush;
			o.dest_object_id = Singleton<StageManager>.I.GetStageObjectId( player );
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_KRShadowClonePersonaCrush>(o, true);
		}
	}

	//ダウンしているかどうか
	private bool IsDown()
	{
		// Upper and blast damage states count as down; Update then plays the finish effect and
		// removes the KRShadowClonePersona status.
		if (player != null && player.StateContext.CurrentState != null)
		{
			if (player.StateContext.CurrentState as CharacterStateDamageUpper != null) {
				return true;
			}

			if (player.StateContext.CurrentState as CharacterStateDamageBlast != null)
			{
				return true;
			}
		}

		return false;
	}

	//クリアorリザルトに遷移しているか
	private bool IsStageClear()
	{
		if (Singleton<StageManager>.IsValid())
		{
			// The stage clear and result states both end the copy in Update, the same way as being
			// down.
			if (Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStateStageClear != null)
			{
				return true;
			}

			if (Singleton<StageManager>.I.StateContext.CurrentState as StageManagerStateResult != null)
			{
				return true;
			}
		}
		return false;
	}

	//クールタイムにかかっている、キャノンワープしている時
	private bool IsPlayerHide()
	{
		// Cannon warp standby and predation states count as hidden; Update destroys the copy for
		// as long as either lasts.
		if (player != null && player.StateContext.CurrentState != null)
		{
			if (player.StateContext.CurrentState as CharacterStateStandbyCannonWarp != null)
			{
				return true;
			}

			if (player.StateContext.CurrentState as CharacterStatePredation != null)
			{
				return true;
			}
		}
		return false;
	}

	// 毎フレームの処理
	private void Update()
	{
		// 担い手復活中
		if (isExchange)
		{
			// ポーズ中なら無視
			if (isExchangePause) {
				// Stays here until OnEnable clears the pause; exchangeCount does not grow
				// meanwhile.
				return;
			}
			// Example: after re-enable, frames of 0.25 s give 0.25, 0.5, then 0.75, and the copy
			// is rebuilt on the third frame.
			exchangeCount += Singleton<TimeManager>.I.DeltaTime3D;

			if (exchangeCount < EXCHANGE_WAIT_TIME)
			{
				return;
			}
			// Rebuilding clears every queue, so history recorded before the disable is not
			// replayed.
			SetupPersona();
			isExchange = false;

			return;
		}

		// 担い手がクールタイムにかかっている、キャノンワープしている時は待機する
		if (IsPlayerHide())
		{
			if (personaEffectController != null)
			{
				// isExchange stays false here, so the block below rebuilds the copy on the first
				// frame the player is no longer hidden and the stage is not mid-warp.
				DestroyPersona();
			}
			return;
		}

		// A copy is recreated unless a stage warp is in progress; if StageManager is invalid none
		// is made and the frame ends at the next check.
		if (!ExistsPersona() && Singleton<StageManager>.IsValid() && !Singleton<StageManager>.I.IsDuringWarp)
		{
			SetupPersona();
		}
		if (!ExistsPersona())
		{
			return;
		}

		// プレイヤーのキャラのアニメーションを履歴に蓄積
		bool isIgnoreBehavior = false;
		{
			// A weapon skill on the owner suppresses recording for this frame.
			PlayerStateAction action = player.StateContext.CurrentState as PlayerStateAction;
			if (action != null) {
				isIgnoreBehavior |= action.IsWeaponSkill();
			}
		}

		//ウエポンスキル中は、アニメーションを履歴に蓄積しない
		if (isIgnoreBehavior)
		{
			// During a weapon skill the copy is hidden and, each such frame, reset to the player's
			// current pose with empty queues, so afterwards it resumes from there with no backlog.
			personaEffectController.gameObject.SetActive(false);
			PlayIdleAnimation();
			SetupPersonaTransform();
			ResetPersonaHistoryData();
			ResetLerpPosition();
		}
		else {
			personaEffectController.gameObject.SetActive(true);
			// Each updater records the owner's state for this frame and replays at most one due
			// entry, so a backlog drains one entry per frame per queue.
			UpdateAnimHistoryData(isIgnoreBehavior);
			UpdateMoveHistoryData(isIgnoreBehavior);
			UpdateAttackHistoryData(isIgnoreBehavior);
			UpdateEffectHistoryData(isIgnoreBehavior);
		}

		// 分身体を消す契機を判定する
		if (IsDown() || IsStageClear())
		{
			// 終了時エフェクトを再生
			PlayFinishEffect();
			// 分身体の効果を消す
			player.RemoveStatus(Refer.Status.KRShadowClonePersona);
		}
	}

	// データを通信
	private void SendEventPacket( HistoryData data ) {
		// Sends only for the original player in co-op; the packet holds a copy of the entry in the
		// fields the AttackHistoryData and EffectHistoryData packet constructors read back.
		if ( Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop && player.IsOriginal ){
			// 分身体攻撃通知発行
			var o = new Coop_Model_KRShadowClonePersonaCrush();
			o.bodyId = id;
			o.dest_object_id = Singleton<StageManager>.I.GetStageObjectId( player );
			var attackHistoryData = data as AttackHistoryData;
			if ( attackHistoryData != null ) {
				o.type = Coop_Model_KRShadowClonePersonaCrush.Type.Attack;
				// A fresh object carries the fields, including the already-stamped timestamp,
				// leaving the queued entry untouched.
				o.attack = new AttackHistoryData() {
					timestamp = attackHistoryData.timestamp,
					skillId = attackHistoryData.skillId,
					attackId = attackHistoryData.attackId,
					hit = attackHistoryData.hit,
					isRolling = attackHistoryData.isRolling,
				};
			}

			var effectHistoryData = data as EffectHistoryData;
			if ( effectHistoryData != null ) {
				o.type = Coop_Model_KRShadowClonePersonaCrush.Type.Effect;
				o.effect = new EffectHistoryData() {
					timestamp = effectHistoryData.timestamp,
					effect = effectHistoryData.effect,
					hasExecutiveEffect = effectHistoryData.hasExecutiveEffect,
				};
			}
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_KRShadowClonePersonaCrush>(o, true);
		}
	}

	/// <summary>
	/// Playerのキャラクターがアニメーション再生中かどうか（動作中かどうか）
	/// </summary>
	private bool CheckOwnerPlayingAnimation(string name)
	{
		// Unity's Animation indexer gives null for a clip name it does not hold, which is treated
		// as not playing.
		AnimationState state = player.animation[name];
		if (state != null && state.enabled) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Personaのキャラクターがアニメーション再生中かどうか（動作中かどうか）
	/// </summary>
	private bool CheckPersonaPlayingAnimation(string name)
	{
		AnimationState state = personaAnimation[name];
		if (state != null && state.enabled) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Playerが再生中のアニメーション ステートを取得
	/// </summary>
	private AnimationState GetOwnerCurrentAnimation()
	{
		// Returns the first enabled state in the owner's Animation; with none enabled it falls
		// back to the state named by currentAnimationName, which may itself be null.
		foreach(AnimationState anim in player.animation) {
			if (CheckOwnerPlayingAnimation(anim.name)) {
				return anim;
			}
		}
		if (!string.IsNullOrEmpty(player.currentAnimationName)) {
			return player.animation[player.currentAnimationName];
		}
		return null;
	}

	/// <summary>
	/// Playerが再生中のアニメーション名前を取得
	/// </summary>
	private string GetOwnerCurrentAnimationName()
	{
		AnimationState state = GetOwnerCurrentAnimation();
		if (state != null) {
			return state.name;
		}
		return string.Empty;
	}

	/// <summary>
	/// 過去のアニメーション情報の更新
	/// </summary>
	private void UpdateAnimHistoryData(bool isIgnoreBehavior)
	{
		AnimationState ownerState = GetOwnerCurrentAnimation();
		if (ownerState != null) {

			// 溜め削減なしの条件
			bool isValidCharge = true;

			// アクション時は溜め削減なし
			isValidCharge &= (player.StateContext.CurrentState as CharacterStateAction == null);

			//ダメージ状態の時はチャージしない
			isValidCharge &= player.StateContext.CurrentState as CharacterStateDamageBlast == null;
			// Together these leave isValidCharge true only outside the action, blast damage, upper
			// damage and predation states.
			isValidCharge &= player.StateContext.CurrentState as CharacterStateDamageUpper == null;

			// ペルソナ状態の時はチャージしない
			isValidCharge &= (player.StateContext.CurrentState as CharacterStatePredation == null);

			string animName = ownerState.name;

			// 動いてたら走っているような表示しかしないため移動速度ですり替え
			if (isIgnoreBehavior) {
				// Maps move speed to a motion: at or above run speed plays run, at or above walk
				// speed plays walk, anything slower plays idle.
				if (player.MoveSpeed >= player.GetRunSpeed()) {
					animName = runAnimationName;
				} else if (player.MoveSpeed >= player.GetWalkSpeed()) {
					animName = walkAnimationName;
				} else {
					animName = idleAnimationName;
				}
			}

			// プレイヤーのキャラクターのアニメーション名が前回と違うなら履歴に保存
			if (animName != prevOwnerAnimationName)
			{
				// Example: with delayTime 1.5 at stage time 10.0 the entry is due at 11.5, or
				// earlier by the offsets applied below.
				animHistoryDataList.Add(new AnimHistoryData()
				{
					timestamp = Singleton<StageManager>.I.GetNowTime() + delayTime,
					name = animName,
					speed = ownerState.speed,
					isValidCharge = isValidCharge,
				});
			}

			// 前回値を保存
			prevOwnerAnimationName = animName;
		}

		// 履歴とタイムスタンプに従った再生
		if (animHistoryDataList.Count > 0)
		{
			// Only the head of the queue is checked, so entries replay in the order they were
			// recorded.
			AnimHistoryData data = animHistoryDataList[0];
			float offsetTime = 0f;

			if(data.isValidCharge){
				// A charge-eligible entry starts 0.1 s before its timestamp.
				offsetTime += 0.1f;
			}

			//待機アニメーションで、前回のペルソナの状態が走り、歩きだった場合はチャージしタイムを延ばす（べジェクチャ対策）
			if (data.name == idleAnimationName)
			{
				if (prevPersonaAnimationName == runAnimationName || prevPersonaAnimationName == walkAnimationName) {
					// Idle following walk or run starts 1.9 s early, 2.0 s if also
					// charge-eligible. Example: timestamp 11.5 with both offsets plays at stage
					// time 9.5.
					offsetTime += 1.9f;
				}
			}
			
			// 実時間が履歴のタイムスタンプを超えていた場合、履歴を取り出して再生
			if (Singleton<StageManager>.I.GetNowTime() >= data.timestamp - offsetTime)
			{
				// Removed before playing, so each entry plays once.
				animHistoryDataList.Remove(data);
				PlayAnimHistoryData(data);
			}
		}
	}

	/// <summary>
	/// 過去の履歴アニメーション情報を参照して再生
	/// </summary>
	public void PlayAnimHistoryData(AnimHistoryData historyData)
	{
		// 同期してスピードを変更する
		foreach(AnimationState anim in personaAnimation) {
			// Only normal attack motions take the recorded speed; other clips keep whatever speed
			// they have.
			if (Motion.IsNormalAttackMotion(anim.name)) {
				anim.speed = historyData.speed;
			}
		}

		// 過去と現在のアニメーションが違うなら話を進める
		if (prevPersonaAnimationName != historyData.name)
		{
			// 待機状態にする一定時間遅延させる
			bool isValidCharge = false;

			// The entry's own flag decides the 0.1 s crossfade, and idle following walk or run
			// forces it below.
			if (historyData.isValidCharge){
				isValidCharge = true;
			}

			//待機アニメーションで、前回のペルソナの状態が走り、歩きだった場合はチャージしタイムを延ばす（べジェクチャ対策）
			if (historyData.name == idleAnimationName)
			{
				if (prevPersonaAnimationName == runAnimationName || prevPersonaAnimationName == walkAnimationName) {
					isValidCharge = true;
				}
			}

			// Charge-eligible and idle-after-movement entries crossfade over 0.1 s; all others
			// pass -1.
			if(isValidCharge){
				Motion.CrossFade(personaAnimation, historyData.name, 0.1f);
			}else{
				Motion.CrossFade(personaAnimation, historyData.name, -1f);
			}

			// 前回の値を保存
			prevPersonaAnimationName = historyData.name;
		}
	}


	/// <summary>
	/// 過去の移動情報の更新
	/// </summary>
	private void UpdateMoveHistoryData(bool isIgnoreBehavior)
	{
		// Compares the player with the copy; because the copy lags, any recent movement of the
		// player makes them differ.
		Transform thisTrans = player.myTransform;
		Transform myTrans = personaEffectController.myTransform;

		// 実際の位置とペルソナの位置が違う場合は移動している可能性が高いので履歴に保存
		if (thisTrans.position != myTrans.position || thisTrans.rotation != myTrans.rotation)
		{
			// 一定感覚ごとに移動情報を保存
			float deltaTime = Singleton<TimeManager>.I.DeltaTime3D;
			// Samples at most once per MOVE_HISTORY_SAVE_TIME: after a save with 0.033 s frames
			// the counter reads 0.033, 0.066, 0.099, then 0.132, so the fourth frame saves.
			moveHistorySaveCount += deltaTime;
			if (moveHistorySaveCount >= MOVE_HISTORY_SAVE_TIME)
			{
				moveHistoryDataList.Add(new MoveHistoryData()
				{
					timestamp = Singleton<StageManager>.I.GetNowTime() + delayTime,
					pos = thisTrans.position,
					rot = thisTrans.rotation,
				});
				moveHistorySaveCount = 0f;
			}
		}
		else
		{
			// When the copy matches the player, the counter is primed so the next movement is
			// saved on its first frame.
			moveHistorySaveCount = MOVE_HISTORY_SAVE_TIME;
		}

		//	履歴とタイムスタンプに従った再生
		if (moveHistoryDataList.Count > 0)
		{
			// Only the head sample is checked, so samples replay in order, at most one per frame.
			MoveHistoryData data = moveHistoryDataList[0];
			// 実時間が履歴のタイムスタンプを超えていた場合、履歴を取り出して再生
			if (Singleton<StageManager>.I.GetNowTime() >= data.timestamp)
			{
				moveHistoryDataList.Remove(data);
				PlayMoveHistoryData(data);
			}
		}
		else if (positionMan.IsAllival)
		{
			// With nothing queued and the glide finished, the manager pauses and the copy holds
			// the end pose.
			positionMan.isPause = true;
		}

		// Applied every frame so the copy follows whatever glide PlayMoveHistoryData last set up.
		positionMan.Update();
		myTrans.position = positionMan.GetPos();
		myTrans.rotation = positionMan.GetRot();
	}

	/// <summary>
	/// 過去の履歴移動情報を参照して再生
	/// </summary>
	public void PlayMoveHistoryData(MoveHistoryData historyData)
	{
		Transform myTrans = personaEffectController.myTransform;

		// 履歴を参照してペルソナの補完データを初期化
		positionMan.ForceAllive();
		myTrans.position = positionMan.GetPos();
		myTrans.rotation = positionMan.GetRot();

		positionMan.SetStart(myTrans.position, myTrans.rotation);
		positionMan.SetEnd(historyData.pos, historyData.rot);
		// When called from UpdateMoveHistoryData the played entry is already removed, so index 1
		// is the second sample after it; with samples 0.1 s apart the glide lasts 0.2 * 0.9 = 0.18
		// s.
		if (moveHistoryDataList.Count > 1) {
			var historyData2 = moveHistoryDataList[1];
			positionMan.Reset((historyData2.timestamp - historyData.timestamp) * 0.9f);
		}
		else {
			// With fewer than two samples left the fixed 0.09 s is used.
			positionMan.Reset(MOVE_UPDATE_LERP_TIME);
		}

		// Unpausing lets PositionManager.Update advance the new glide from the next call.
		positionMan.isPause = false;
	}

	/// <summary>
	/// 過去の攻撃情報の更新
	/// </summary>
	private void UpdateAttackHistoryData(bool isIgnoreBehavior)
	{
		// In co-op only the original player's side replays attacks; other sides return without
		// touching the queue.
		if ( Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop && !player.IsOriginal ) {
			return;
		}

		// 履歴とタイムスタンプに従った再生
		if (attackHistoryDataList.Count > 0)
		{
			AttackHistoryData data = attackHistoryDataList[0];
			// 実時間が履歴のタイムスタンプを超えていた場合、履歴を取り出して再生＆通知
			if (Singleton<StageManager>.I.GetNowTime() >= data.timestamp)
			{
				attackHistoryDataList.Remove(data);
				PlayAttackHistoryData(data);
				SendEventPacket( data );
			}
		}
	}

	/// <summary>
	/// 過去の攻撃情報を参照して再生
	/// </summary>
	public void PlayAttackHistoryData(AttackHistoryData historyData)
	{
		// Both table ids must exist and the entry must hold a hit, otherwise nothing is created.
		bool isHit = ActionSkillTable.Datas.ContainsKey(historyData.skillId)
			&& AttackTable.Datas.ContainsKey(historyData.attackId)
			&& historyData.IsAttack();

		if (isHit)
		{
			AttackTable.Data attackTableData = AttackTable.Datas[historyData.attackId];

			// 攻撃当たり判定を生成
			AttackCollision attack = AttackCollision.CreateAttackBoxCollision(player, attackTableData, historyData.hit);
			if (attack != null)
			{
				// 無敵付与と溜め削減を無効化
				if (historyData.isRolling) {
					// Rolling entries set isForcedCutSpAdd and IsIgnoreDamage on the created
					// collision.
					attack.isForcedCutSpAdd = true;
					attack.attack.IsIgnoreDamage = true;
				}
				
				// スキルデータ参照
				if (historyData.skillId != -1) {
					// isHit already required this key to exist; the skill's sure-hit flag and id
					// are copied onto the attack.
					ActionSkillTable.Data skillTableData = ActionSkillTable.Datas[historyData.skillId];
					attack.attack.IsSurehit = skillTableData.isCertainlyHit;
					attack.skillId = skillTableData.skillId;
				}

				// 分身体生成位置調整
				attack.transform.parent = personaEffectController.myTransform;
				attack.isDrawGizmo = true;
			}
		}
	}

	/// <summary>
	/// 攻撃履歴をリストに追加
	/// </summary>
	public void AddAttackHistoryData(AttackHistoryData data)
	{
		// Entries arriving while the owner is in a weapon skill are dropped; otherwise the
		// incoming timestamp is overwritten with now plus delayTime before queueing.
		bool onWep = false;
		PlayerStateAction action = player.StateContext.CurrentState as PlayerStateAction;
		if (action != null) {
			onWep |= action.IsWeaponSkill();
		}

		if (!onWep)
		{
			data.timestamp = Singleton<StageManager>.I.GetNowTime() + delayTime;
			attackHistoryDataList.Add(data);
		}
	}

	/// <summary>
	/// 過去のエフェクト情報の更新
	/// </summary>
	private void UpdateEffectHistoryData(bool isIgnoreBehavior)
	{
		// In co-op only the original player's side replays effects; other sides return without
		// touching the queue.
		if ( Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop && !player.IsOriginal ) {
			return;
		}

		// 履歴とタイムスタンプに従った再生
		if (effectHistoryDataList.Count > 0)
		{
			EffectHistoryData data = effectHistoryDataList[0];
			// 実時間が履歴のタイムスタンプを超えていた場合、履歴を取り出して再生
			if (Singleton<StageManager>.I.GetNowTime() >= data.timestamp)
			{
				effectHistoryDataList.Remove(data);
				PlayEffectHistoryData(data);
				SendEventPacket( data );
			}
		}
	}

	/// <summary>
	/// 過去のエフェクト情報を参照して再生
	/// </summary>
	public void PlayEffectHistoryData(EffectHistoryData historyData)
	{
		if (historyData.IsEffect())
		{
			// Effects that are on and executive are spawned and moved onto the copy; any other
			// valid entry stops the player's effect with that id.
			if (historyData.effect.onoff && historyData.hasExecutiveEffect)
			{
				// PlayEffectを使用
				EffectController ctr = player.PlayEffect(historyData.effect.id, historyData.effect.parent, historyData.effect.offset);
				if (ctr != null) {
					// それっぽくなるよう設定
					ctr.Parent = personaEffectController.myTransform;
					ctr.isDependPosition = historyData.effect.isDependPosition;
					ctr.isDependRotation = historyData.effect.isDependRotation;
					ctr.isDependScale = historyData.effect.isDependScale;
					ctr.LocalPosition = historyData.effect.offset;
					ctr.LocalRotation = Quaternion.Euler(historyData.effect.rotate);
					ctr.LocalScale = historyData.effect.scale;
					ctr.PlayDefault();

					// 削除のために登録
					effectControllerList.Add(ctr);
				}
			}
			else
			{
				player.StopEffect(historyData.effect.id);
			}
		}
	}

	/// <summary>
	/// エフェクト履歴をリストに追加
	/// </summary>
	public void AddEffectHistoryData(EffectHistoryData data)
	{
		// Same weapon-skill filter and restamping as AddAttackHistoryData.
		bool onWep = false;
		PlayerStateAction action = player.StateContext.CurrentState as PlayerStateAction;
		if (action != null) {
			onWep |= action.IsWeaponSkill();
		}

		if (!onWep)
		{
			data.timestamp = Singleton<StageManager>.I.GetNowTime() + delayTime;
			effectHistoryDataList.Add(data);
		}
	}

	/// <summary>
	/// 待機アニメーション再生
	/// </summary>
	public void PlayIdleAnimation()
	{
		// Resetting both previous names to idle keeps the next recorded owner change and the next
		// replayed crossfade from treating idle as new.
		if (ExistsPersona() && personaAnimation != null) {
			personaAnimation.Play(idleAnimationName);
			// 前回値更新
			prevOwnerAnimationName = idleAnimationName;
			prevPersonaAnimationName = idleAnimationName;
		}
	}

	/// <summary>
	/// 再生アニメーションの速を変更
	/// </summary>
	private void SetPersonaAnimationSpeed(float atkSpeed)
	{
		// Stores the rate and applies it to every clip on the copy.
		personaAnimationSpeedRate = atkSpeed;
		foreach(AnimationState anim in personaAnimation) {
			anim.speed = personaAnimationSpeedRate;
		}
	}

	/// <summary>
	/// ペルソナをシーンから破棄
	/// </summary>
	private void DestroyPersona()
	{
		// Each step checks for null, so calling it with no copy only resets the lists.
		if (personaEffectController != null) {
			// エフェクト継続存在するオブジェクトを消す場合、ここで処理する（エフェクト内で処理させるとタイミングが取れない）
			if (Singleton<EffectManager>.IsValid()) {
				// Uses EffectManager when the singleton is valid and falls back to plain
				// GameObject.Destroy otherwise.
				Singleton<EffectManager>.I.Destroy(personaEffectController, true);
			}
			else {
				GameObject.Destroy(personaEffectController.gameObject);
			}
			personaEffectController = null;
		}

		// Instantiated weapons are destroyed along with the copy.
		if (weapon != null)
		{
			GameObject.Destroy(weapon.gameObject);
		}

		if (weapon2 != null)
		{
			GameObject.Destroy(weapon2.gameObject);
		}

		// メモリが発生するため破棄
		if (Singleton<EffectManager>.IsValid()) {
			// Effects spawned by replay are destroyed through the same path as the copy itself.
			foreach (EffectController ctr in effectControllerList) {
				if (ctr != null) {
					Singleton<EffectManager>.I.Destroy(ctr, true);
				}
			}
		}
		else {
			foreach (EffectController ctr in effectControllerList) {
				if (ctr != null) {
					GameObject.Destroy(ctr.gameObject);
				}
			}
		}
		// Fresh containers drop references to destroyed objects; the transform cache must be
		// emptied or SearchTransform would return transforms of the old hierarchy.
		effectControllerList = new List<EffectController>();
		transforms = new Dictionary<string, Transform>();
	}

	/// <summary>
	/// ペルソナが生成されているかどうか
	/// </summary>
	private bool ExistsPersona()
	{
		return personaEffectController != null;
	}

	/// <summary>
	/// アニメーションを足す
	/// </summary>
	private void AddAnimationClip(AnimationClip clip)
	{
		// Skips null clips and names already present, so repeated setups do not add a clip twice.
		if (clip != null && personaAnimation.GetClip(clip.name) == null){
			personaAnimation.AddClip(clip, clip.name);
			animationNames.Add(clip.name);
		}
	}
	
	/// <summary>
	/// プレイヤーが使用中のアニメーションを分身体に足す
	/// </summary>
	private void AttachAnimation()
	{
		// Loads each animation name the player uses through CharacterManager and adds the clip to
		// the copy.
		int animationCount = player.animationNames.Count;
		if (animationCount > 0) {
			for (int i = 0; i < animationCount; ++i) {
				AddAnimationClip(Singleton<CharacterManager>.I.LoadCharacterAnimation(player.animationNames[i]));
			}
		}
	}
	
	/// <summary>
	/// 武器のマテリアルを分身体のものに差し替える
	/// </summary>
	private void ChangeWeaponMaterial(ref GameObject wep, ref Material mat)
	{
		// Copies shader and properties from the body material onto each weapon material;
		// MeshRenderer.materials returns per-renderer instances, so the weapon model asset is left
		// unchanged.
		if (wep == null) { return; }
		if (mat == null) { return; }

		var meshRenderer = wep.GetComponent<MeshRenderer>();
		if (meshRenderer != null) {
			int materialCount = meshRenderer.materials.Length;
			for (int i = 0; i < materialCount; ++i) {
				meshRenderer.materials[i].shader = mat.shader;
				meshRenderer.materials[i].CopyPropertiesFromMaterial(mat);
			}
		}
	}

	/// <summary>
	/// 武器をワールドに生成して装備
	/// </summary>
	private void SetupWeapon()
	{
		if (ExistsPersona())
		{
			// Both hand bones must exist on the copy or no weapon is attached.
			Transform rPos = this.SearchTransform("WepPos_R");
			Transform lPos = this.SearchTransform("WepPos_L");
			if (rPos == null || lPos == null) {
				return;
			}

			//プレイヤーが武器を装備していれば
			if (player.EquipWeapon.model)
			{
				// Existing weapon or weapon2 transforms in the copy are reused; a model is
				// instantiated only when that name is missing.
				Transform w1 = this.SearchTransform("weapon");
				Transform w2 = this.SearchTransform("weapon2");

				Material wepMaterial = null;
				if (personaTransForm != null) {
					// The copy's body material supplies the look applied to the instantiated
					// weapons.
					Transform bodyTF = personaTransForm.transform.Find("body");
					if (bodyTF != null) {
						var sr = bodyTF.GetComponent<SkinnedMeshRenderer>();
						if (sr != null) {
							wepMaterial = sr.material;
						}
					}
				}

				if (w1 == null)
				{
					var wep = Object.Instantiate(player.EquipWeapon.model) as GameObject;
					if (wep != null)
					{
						weapon = wep;
						w1 = weapon.transform;

						if (wepMaterial != null) {
							this.ChangeWeaponMaterial(ref weapon, ref wepMaterial);
						}
					}
				}

				if (w2 == null && player.EquipWeapon.model2 != null)
				{
					var wep = Object.Instantiate(player.EquipWeapon.model2) as GameObject;
					if (wep != null)
					{
						weapon2 = wep;
						w2 = weapon2.transform;

						if (wepMaterial != null) {
							this.ChangeWeaponMaterial(ref weapon2, ref wepMaterial);
						}
					}
				}

				// プレイヤーが装備している武器のワールドをプレイヤーに合わせる
				switch (player.EquipWeapon.type)
				{
					//bone_weapon_1
					case Refer.WeaponType.Sword:
						// Bow goes to the left hand, Glove and DoubleSword use both hands, and the
						// other listed types use the right hand.
						w1.parent = rPos;
						break;

					//bone_weapon_2
					case Refer.WeaponType.Bow:
						w1.parent = lPos;
						break;

					//bone_weapon_3
					case Refer.WeaponType.Spear:
						w1.parent = rPos;
						break;

					//bone_weapon_4
					case Refer.WeaponType.Rod:
						w1.parent = rPos;
						break;

					//bone_weapon_5
					case Refer.WeaponType.Glove:
						w1.parent = rPos;
						w2.parent = lPos;
						break;

					//bone_weapon_6
					case Refer.WeaponType.Axe:
						w1.parent = rPos;
						break;

					//bone_weapon_7
					case Refer.WeaponType.DoubleSword:
						w1.parent = rPos;
						w2.parent = lPos;
						break;

					//bone_weapon_8
					case Refer.WeaponType.RiderLance:
						w1.parent = rPos;
						break;
				};

				if (player.EquipWeapon.type == Refer.WeaponType.Glove)
				{
					w2.localPosition = Vector3.zero;
					w2.localRotation = Quaternion.identity;
					w2.localScale = new Vector3(-1f, 1f, 1f); //左右に2種類表示されるので反転
				}
				else if (player.EquipWeapon.type == Refer.WeaponType.DoubleSword)
				{
					// default
					w2.localPosition = Vector3.zero;
					w2.localRotation = Quaternion.identity;
					w2.localScale = Vector3.one;
				}

				// Zeroing the local pose snaps the weapon onto its hand bone.
				w1.localPosition = Vector3.zero;
				w1.localRotation = Quaternion.identity;
				w1.localScale = Vector3.one;
			}
		}
	}
	
	/// <summary>
	/// トランスフォームを検索して取得
	/// </summary>
	private Transform SearchTransform(string name)
	{
		// On a cache miss it walks the copy's whole hierarchy and caches every name not yet
		// present; with duplicate names the first is cached but the last match is returned. A name
		// absent from the hierarchy returns null and walks again on every call.
		if (ExistsPersona()) {
			// パスを名前で検索するのは遅いためリストに入れて再利用
			if (transforms.Count <= 0 || !transforms.ContainsKey(name)) {

				// パスで引っかからなかったので全とっかえ
				Transform ret = null;
				Transform[] trans = personaEffectController.myTransform.GetComponentsInChildren<Transform>();
				foreach (Transform tf in trans) {
					if (!transforms.ContainsKey(tf.name)) {
						transforms.Add(tf.name, tf);
					}
					if (tf.name == name) {
						ret = tf;
					}
				}
				return ret;
			}
			else {
				return transforms[name];
			}
		}
		return null;
	}
}
