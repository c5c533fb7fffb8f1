/*
 * Launches the owner straight up with the CharacterController disabled. Each frame it integrates
 * Physics.gravity into Velocity and Velocity into position by hand. Once the owner is falling at
 * or below y=0 after more than 0.5 seconds, it snaps to y=0 and requests Idle. OnExit re-enables
 * the controller and restores culling and acting mode.
 */
using UnityEngine;

/// <summary>
/// キャラクターステートのダメージ
/// </summary>
public class CharacterStateDamageUpper : CharacterState
{
	/// <summary>
	/// キャラクターが吹っ飛ぶ時の速度
	/// </summary>
	public Vector3 Velocity { get; set; }
	
	protected float timer = 0;
	
	public CharacterStateDamageUpper(Character p) : base(p)
	{
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.DamageUpper;
	}

	/// <summary>
	/// 思考継続を有効にするか
	/// </summary>
	public override bool IsThinkingValid()
	{
		return false;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		this.owner.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		if (null != this.owner.characterController)
		{
			this.owner.characterController.enabled = false;
		}
		this.owner.ActingAction = Character.ActingActionMode.Normal;
		// Overwrites any Velocity set before Start, so the launch is always straight up at 5 units
		// per second.
		this.Velocity = Vector3.up * 5;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns>
	/// キャラクターステート
	/// </returns>
	public override IState Update()
	{
		this.Velocity += Physics.gravity * Singleton<TimeManager>.I.DeltaTime3D;
		this.owner.myTransform.position += Velocity * Singleton<TimeManager>.I.DeltaTime3D;
		// The timer condition keeps an owner that starts at or below y=0 from landing in its first
		// frames; all three conditions must hold.
		if (Velocity.y < 0 && this.owner.myTransform.position.y <= 0 && timer > 0.5f)
		{
			// Clamps the height to exactly 0 so the owner does not stay sunk below the ground
			// after the last step.
			Vector3 temp = owner.myTransform.position;
			temp.y = 0.0f;
			owner.myTransform.position = temp;
			this.owner.Idle(false);
			return this;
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
		if (null != this.owner.characterController)
		{
			this.owner.characterController.enabled = true;
		}
		this.owner.ActingAction = Character.ActingActionMode.None;
	}
}
