using UnityEngine;

/// <summary>
/// キャラクターステートのダメージ
/// </summary>
public class CharacterStateDamage : CharacterState
{
	/// <summary>
	/// ノックバック量
	/// </summary>
	public float moveSpeed = 0.0f;
	
	/// <summary>
	/// ノックバック時間
	/// </summary>
	public float moveTime = 0.0f;
	
	/// <summary>
	/// ノックバック方向
	/// </summary>
	public Vector3 moveDirection = Vector3.forward;

	public CharacterStateDamage(Character p) : base(p)
	{
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.Damage;
	}

	/// <summary>
	/// 入った時に一回だけ呼ばれる
	/// </summary>
	/// <param name='prev_state'>
	/// 直前のState
	/// </param>
	public override void OnEnter(IState prev_state)
	{
		// Normal acting mode here keeps other logic from starting extra movement motions during
		// the hit reaction.
		this.owner.ActingAction = Character.ActingActionMode.Normal;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		// ダメージ開始通知
		this.owner.OnStateDamageStart();
		
		// Only a UserController carries the combo state, so AI controllers and a null controller
		// skip the reset.
		if (null == this.owner.controller)
		{
			return;
		}

		UserController controller = this.owner.controller as UserController;
		if (null == controller)
		{
			return;
		}
		
		// 連撃を無効にする
		controller.NormalAttackIndex = 0;
		// Clears the combo index and the queued roll so input buffered before the hit does not
		// fire after it.
		controller.IsInvokeNextRolling = false;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// キャラクターステート
	/// </returns>
	public override IState Update()
	{
		// ダメージモーションが終了していたら待機ステートに戻る
		if( Motion.IsPlaying( this.owner.animation, this.owner.currentAnimationName ) == false )
		{
			return new CharacterStateIdle( this.owner );
		}
		
		// 一定時間だけ移動
		if( this.moveTime > 0.0f )
		{
			this.owner.MoveDirection = this.moveDirection;
			this.owner.MoveSpeed     = this.moveSpeed;
			this.moveTime -= Singleton<TimeManager>.I.DeltaTime3D;
		}
		else
		{
			// 時間が終って止まっても
			// 前進するのを防ぐ
			this.owner.MoveSpeed = 0.0f;
		}
		
		return this;
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
		// カリング設定を元に戻す
		this.owner.animation.cullingType = AnimationCullingType.BasedOnRenderers;
		base.OnExit(next_state);

        // 当たり判定を付ける
        this.owner.SetHitMode(true);

		// ダメージ終了通知
		this.owner.OnStateDamageEnd();
	}
}
