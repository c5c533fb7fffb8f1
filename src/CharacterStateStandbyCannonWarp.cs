using UnityEngine;

/// <summary>
/// キャラクターステートの砲台待機: the character stands in a cannon and waits to be shot; it does not
/// move or act until the cannon warp starts.
/// </summary>
public class CharacterStateStandbyCannonWarp : CharacterState
{
	public CharacterStateStandbyCannonWarp(Character owner) : base(owner)
	{
	}

	public override int GetID()
	{
		return (int)Character.StateID.StandbyCannonWarp;
	}

	public override void Start()
	{
		owner.ActingAction = Character.ActingActionMode.None;
		owner.MoveState = Character.MoveStateType.Stop;
		owner.MoveSpeed = 0.0f;
		owner.PlayMotionIdle();
	}

	public override bool IsThinkingValid() { return false; }

	public override bool IsEnablePlaySkill() { return false; }
}
