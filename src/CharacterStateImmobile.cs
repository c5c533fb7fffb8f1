using UnityEngine;

/// <summary>
/// キャラクターステートの動けない状態
/// </summary>
public class CharacterStateImmobile : CharacterState
{
	/// <summary>
	/// Stops movement and plays idle; thinking stays off while the state lasts.
	/// </summary>
	public CharacterStateImmobile(Character owner) : base(owner)
	{
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.Immobile;
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		owner.ActingAction = Character.ActingActionMode.None;
		owner.MoveState = Character.MoveStateType.Stop;
		owner.MoveSpeed = 0.0f;
		owner.PlayMotionIdle();
	}
	
	/// <summary>
	/// 思考継続を有効にするか
	/// </summary>
	public override bool IsThinkingValid() { return false; }
}
