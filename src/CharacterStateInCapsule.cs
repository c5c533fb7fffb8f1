/*
 * Holds the owner inside a RecoverCapsule. OnEnter marks it as acting and, for a user controller,
 * disables input, clears combo, rolling and charge, stops operation and hides the stick. Start
 * makes it untargetable, stops it, plays idle and places it 0.2 units above the capsule. OnExit
 * restores control and targetability, and pushing is refused throughout.
 */
using UnityEngine;

/// <summary>
/// キャラクターステートのカプセル乗車
/// </summary>
public class CharacterStateInCapsule : CharacterState
{
	RecoverCapsule capsule;

	public CharacterStateInCapsule(Character p, RecoverCapsule rc) : base(p)
	{
		this.capsule = rc;
	}
	
	/// <summary>
	/// ステートを識別するidを取得する
	/// </summary>
	/// <returns></returns>
	public override int GetID()
	{
		return (int)Character.StateType.InCapsule;
	}

	/// <summary>
	/// ステートに入ったときに一回だけ呼ばれる
	/// </summary>
	/// <param name='prev_state'>
	/// 直前のState
	/// </param>
	public override void OnEnter(IState prev_state)
	{
		this.owner.ActingAction = Character.ActingActionMode.Normal;

		UserController controller = this.owner.controller as UserController;
		if (null != controller)
		{
			controller.enabled = false;
			
			// Clears the combo index, pending rolling and charge so none of them carries over
			// after leaving the capsule.
			controller.NormalAttackIndex = 0;
			controller.IsInvokeNextRolling = false;
			controller.ResetCharge();
			
			Singleton<InGameManager>.I.IsValidOperation = false;//操作停止
			
			//操作スティックを非表示にする
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp(false);
		}
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	public override void Start()
	{
		this.owner.IsTargetable = false;
		this.owner.MoveSpeed = 0.0f;
		this.owner.PlayMotionIdle();
		// The owner is moved only when the capsule and its transform are present; otherwise it
		// stays where it entered.
		if (null != capsule && null != capsule.myTransform) {
			this.owner.myTransform.position = capsule.myTransform.position + Vector3.up*0.2f;
		}
	}

	/// <summary>
	/// 終了時に呼ばれる
	/// </summary>
	public override void OnExit(IState next_state)
	{
		UserController controller = this.owner.controller as UserController;
		if (null != controller)
		{
			controller.enabled = true;
			Singleton<InGameManager>.I.IsValidOperation = true;
			Singleton<InGameManager>.I.virtualStick.SetVirtualStickDisp(true);
		}
		this.owner.IsTargetable = true;
	}
	
	/// <summary>
	/// 押し戻すことが可能かを取得する
	/// 生存状態・押し引きステート・ステータスが判定対象
	/// </summary>
	/// <returns></returns>
	public override bool IsEnablePush()
	{
		// 押し返せない
		return false;
	}
}
