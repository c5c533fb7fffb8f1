/*
 * Idle state: clears the current attack, resets acting and movement, and picks an idle motion
 * (inn, charge or parry, stun-like, or normal). elapsedTime is counted only while the stage is in
 * its playing state. A rest voice plays for a user-controlled player with no target once its
 * non-targeting timer passes 30 seconds. Setup and IsInnIdle must be set before Start to affect
 * the motion choice.
 */
using UnityEngine;

/// <summary>
/// キャラクターステートのアイドル
/// </summary>
public class CharacterStateIdle : CharacterState
{
	[HideInInspector]
	public float elapsedTime = 0.0f;

	/// <summary>
	/// Defaults to -1; this class only stores it, and it is read and written from outside.
	/// </summary>
	private	int			prevSkillId	= -1;				// 前回のスキルID
	public int PrevSkillId
	{
		get { return this.prevSkillId; }
		set { this.prevSkillId = value; }
	}
	private	float		prevActionTime	= 0.0f;				// 前回実行した特別行動の実行時刻
	public float PrevActionTime
	{
		get { return this.prevActionTime; }
		set { this.prevActionTime = value; }
	}

	// スキル待機中か
	public bool IsSkillWaiting
	{ 
		get { return this.isSkillWaiting; }
	}
	private bool isSkillWaiting;

	public bool IsInnIdle
	{
		get { return this.isInnIdle; }
		set { this.isInnIdle = value; }
	}
	private bool isInnIdle;

	public CharacterStateIdle(Character p) : base(p)
	{
	}

	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.Idle;
	}

	/// <summary>
	/// Only Start reads isSkillWaiting, so this must be called before Start to change the chosen
	/// motion.
	/// </summary>
	public void Setup(bool isSkillWaiting=false)
	{
		this.isSkillWaiting = isSkillWaiting;
	}
	
	/// <summary>
	/// ステートに入ったときに一回だけ呼ばれる
	/// </summary>
	/// <param name='prev_state'>
	/// 直前のState
	/// </param>
	public override void OnEnter(IState prev_state)
	{
		// 平常時にする
		this.owner.currentAttack = null;
		owner.ActingAction = Character.ActingActionMode.None;

		if( null != this.owner.controller )
		{
			this.owner.controller.OnIdle();
		}
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		owner.ActingAction = Character.ActingActionMode.None;
		this.owner.MoveState = Character.MoveStateType.Stop;
		this.owner.MoveSpeed = 0.0f;
		this.elapsedTime = 0.0f;
		
		//アイドルステート開始
		owner.OnIdleStart();

		Player p = this.owner as Player;
		// Inn idle takes priority over skill waiting, and both apply only to a Player owner; other
		// owners go to the status check.
		if (null != p && this.IsInnIdle)
		{
			p.PlayMotionIdleInn(0);
		}
		else if (null != p && this.isSkillWaiting == true)
		{
			SpecialActionParry parry = p.GetSpecialAction<SpecialActionParry>(Player.SpecialActionType.Parry);
			if (parry != null)
			{
				// Parry judging is switched on only for a character that is neither IsOriginal nor
				// IsStandalone and whose parry CanJudge. While judging is active, the charge
				// motion is skipped.
				if (!this.owner.IsOriginal 
				 && !this.owner.IsStandalone 
				 && parry.CanJudge())
				{
					parry.SetParryJudging(true);
				}

				if(parry.IsJudging == false)
				{
					p.PlayMotionIdleCharge();
				}
			}
			else
			{
				p.PlayMotionIdleCharge();
			}
		}
		else if (false == owner.IsStatusActive(Refer.Status.TimeStop))
		{
			// Any listed status, or HP at or below 20%, picks the stun idle. Example: 200 of 1000
			// gives 0.2 and selects stun, while 201 selects the normal idle. The casts keep the
			// ratio fractional.
			if (null != owner.GetStatus(Refer.Status.Stun)
			 || null != owner.GetStatus(Refer.Status.Freeze)
			 || null != owner.GetStatus(Refer.Status.DevilFreeze)
			 || null != owner.GetStatus(Refer.Status.Shock)
			 || null != owner.GetStatus(Refer.Status.Poison)
			 || null != owner.GetStatus(Refer.Status.Sleep)
			 || null != owner.GetStatus(Refer.Status.HpSpControl)
			 || null != owner.GetStatus(Refer.Status.Infect)
			 || null != owner.GetStatus(Refer.Status.SuperiorSleep)
			 || null != owner.GetStatus(Refer.Status.SuperiorFaint)
			 || (float)owner.Hp / (float)owner.MaxHp <= 0.2f
				 )
			{
				owner.PlayMotionIdleStun();
			}
			else
			{
				owner.PlayMotionIdle();
			}
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// キャラクターステート
	/// </returns>
	public override IState Update()
	{
		// Time counts only while a StageManager exists and its current state is
		// StageManagerStatePlaying.
		if (Singleton<StageManager>.IsValid() &&
			Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying)
		{
			this.elapsedTime += Singleton<TimeManager>.I.DeltaTime3D;
		}

		UpdateRestVoice();
		return this;
	}

	/// <summary>
	/// 休憩ボイスの再生タイマー更新
	/// </summary>
	private void UpdateRestVoice()
	{
		// Unlike elapsedTime, the voice logic still runs when no StageManager exists; it is
		// skipped only when one exists and is not in its playing state.
		if (Singleton<StageManager>.IsValid() &&
			!(Singleton<StageManager>.I.StateContext.CurrentState is StageManagerStatePlaying))
		{
			return;
		}

		//標的が無ければ
		if (this.owner.TargetObject != null) { return; }

		Player p = this.owner as Player;
		if (p == null) { return; }

		if (p.controller == null) { return; }

		if (p.controller.IsUser() == false) { return; }

		// Resetting the timer to 0 after the voice makes the next rest voice wait another 30
		// seconds.
		if (p.NonTargetingTimer > 30.0f)
		{
			p.PlayVoice(SoundManager.VoiceType.Rest);
			p.NonTargetingTimer = 0.0f;
		}
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
		// アイドルステートを終了する
		owner.OnIdleEnd();

		return;
	}
}
