using UnityEngine;

/// <summary>
/// キャラクターステートのワープ待機: the character stands on a warp device and waits to be sent; it
/// does not move, act or take other positions from the network until its warp starts.
/// </summary>
public class CharacterStateStandbyWarp : CharacterState
{
	private readonly MoveWarp m_MoveWarp;
	private readonly int m_TargetIndex;

	public CharacterStateStandbyWarp(Character owner, MoveWarp moveWarp, int targetIndex) : base(owner)
	{
		m_MoveWarp = moveWarp;
		m_TargetIndex = targetIndex;
	}

	public MoveWarp MoveWarp
	{
		get { return m_MoveWarp; }
	}

	public int TargetIndex
	{
		get { return m_TargetIndex; }
	}

	public override int GetID()
	{
		return (int)Character.StateID.StandbyWarp;
	}

	public override void Start()
	{
		owner.ActingAction = Character.ActingActionMode.None;
		owner.MoveState = Character.MoveStateType.Stop;
		owner.MoveSpeed = 0f;
		owner.MoveDirection = Vector3.zero;
		owner.PlayMotionIdle();
	}

	/// <summary>Sends the character on its way.</summary>
	public void StartWarp()
	{
		if (m_MoveWarp != null)
		{
			m_MoveWarp.Warp(owner, m_TargetIndex);
		}
		else
		{
			owner.Idle(true);
		}
	}

	public override bool IsThinkingValid() { return false; }
	public override bool IsEnablePlaySkill() { return false; }
	public override bool IsEnablePlayAdventureSkill() { return false; }
	public override bool IsEnablePush() { return false; }
}
