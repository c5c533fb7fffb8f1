/*
 * Guard reaction. Start faces the owner toward its target position and stops it. Update plays the
 * guard motion, holds it while time counts down, then plays the guard-end motion and returns Idle
 * once the animation stops. OnGuardEnd is called on exit.
 */
using UnityEngine;

/// <summary>
/// キャラクターステートのガード
/// </summary>
/// <remarks>
/// バッシュされた
/// </remarks>
public class CharacterStateGuard : CharacterState
{
	enum Step
	{
		Start,		// Start
		Loop,		// Loop
		End,		// End
	}
	
	Step step;
	
	/// <summary>
	/// Guard hold duration in seconds, to be set from outside before the Loop step; at 0 the guard
	/// ends on the first Loop frame.
	/// </summary>
	public float time = 0.0f;

	public CharacterStateGuard(Character p) : base(p)
	{
	}

	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.Guard;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		this.step = Step.Start;
		
		// どっかっから攻撃が来てるかわからないので
		// どっちかを向くしかないんだが
		
		this.owner.myTransform.LookAt(this.owner.GetTargetPosition());
		this.owner.MoveState = Character.MoveStateType.Stop;
		this.owner.MoveSpeed = 0.0f;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// キャラクターステート
	/// </returns>
	public override IState Update()
	{
		switch (this.step)
		{
			case Step.Start:
				this.owner.PlayMotionGuard();
				this.step = Step.Loop;
				break;
			case Step.Loop:
				// The check runs before the decrement, so the guard holds for about time seconds
				// plus one frame.
				if (time <= 0)
				{
					this.owner.PlayMotionGuardEnd();
					this.step = Step.End;
				}
				time -= Singleton<TimeManager>.I.DeltaTime3D;
				break;
			case Step.End:
				if (false == Motion.IsPlaying( this.owner.animation, this.owner.currentAnimationName) )
				{
					return new CharacterStateIdle(this.owner);
				}
				break;
		}
		return this;
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
		this.owner.OnGuardEnd();
	}
}
