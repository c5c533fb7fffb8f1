using UnityEngine;

/// <summary>
/// キャラクターステートの捕食中: the character is held inside a monster and can neither move nor act
/// until the monster releases it.
/// </summary>
public class CharacterStatePredation : CharacterState
{
	public CharacterStatePredation(Character owner) : base(owner)
	{
	}

	public override int GetID()
	{
		return (int)Character.StateID.Predation;
	}

	public override void Start()
	{
		owner.ActingAction = Character.ActingActionMode.None;
		owner.MoveState = Character.MoveStateType.Stop;
		owner.MoveSpeed = 0.0f;
	}

	public override bool IsThinkingValid() { return false; }

	public override bool IsEnableControl() { return false; }

	public override bool IsEnablePlaySkill() { return false; }
}
