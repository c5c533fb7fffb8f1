/*
 * Knockback state. Start sends the owner along Velocity at its magnitude while playing the damage
 * motion. Update uses an elapsed timer to stop and play idle after 0.4 seconds and to call Idle
 * after 1.6 seconds. OnExit restores culling, acting mode and hit mode and sends the end
 * notification.
 */
using UnityEngine;

/// <summary>
/// キャラクターステートのダメージ
/// </summary>
public class CharacterStateDamageBlast : CharacterState
{
	/// <summary>
	/// キャラクターが吹っ飛ぶ時の速度
	/// </summary>
	public Vector3 Velocity { get; set; }
	
	protected float timer = 0;

	public CharacterStateDamageBlast(Character p) : base(p)
	{
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.DamageBlast;
	}

	/// <summary>
	/// 思考継続を有効にするか
	/// </summary>
	public override bool IsThinkingValid()
	{
		return false;
	}

	/// <summary>
	/// 入った時に一回だけ呼ばれる
	/// </summary>
	/// <param name='prev_state'>
	/// 直前のState
	/// </param>
	public override void OnEnter(IState prev_state)
	{
		this.owner.ActingAction = Character.ActingActionMode.Normal;
        Singleton<SoundManager>.I.Play(SoundManager.SE.down);
	}

    /// <summary>
    /// 開始時処理
    /// </summary>
    public override void Start()
	{
        // DamageBlastStart
        owner.OnStateDamageBlastStart();
		
		this.owner.PlayMotionDamage();
		this.owner.ActingAction = Character.ActingActionMode.Normal;
		// Keeps the animation running even off screen during the knockback; OnExit sets it back to
		// BasedOnRenderers.
		this.owner.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		this.owner.MoveSpeed = Velocity.magnitude;
		// A near-zero speed would make the division below meaningless, so the direction is zeroed
		// and flagged invalid instead. Example: Velocity (3,0,4) gives speed 5 and direction
		// (0.6,0,0.8).
		if( Mathf.Abs( this.owner.MoveSpeed ) <= GlobalDataManager.Epsilon )
		{
			this.owner.MoveDirection = Vector3.zero;
			this.owner.IsInvalidDirection = true;
		}
		else
		{
			this.owner.MoveDirection = this.Velocity/this.owner.MoveSpeed;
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
		// Both checks run before the timer is advanced, so the first frame sees 0. Past 0.4 the
		// stop and idle motion repeat every frame, and past 1.6 Idle(false) is requested every
		// frame until the state is switched, because Update always returns this.
		if (timer > 0.4f)
		{
			this.owner.MoveSpeed = 0.0f;
			this.owner.PlayMotionIdle();
		}
		if (timer > 1.6f)
		{
			this.owner.Idle(false);
		}
		timer += Singleton<TimeManager>.I.DeltaTime3D;
		
		return this;
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
		this.owner.animation.cullingType = AnimationCullingType.BasedOnRenderers;
		this.owner.ActingAction = Character.ActingActionMode.None;

        // 当たり判定を付ける
        this.owner.SetHitMode(true);

        // DamageBlastEnd
        owner.OnStateDamageBlastEnd();
    }
}
