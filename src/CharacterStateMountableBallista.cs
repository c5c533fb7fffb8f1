using UnityEngine;

/// <summary>
/// キャラクターステートのバリスタ搭乗: the character sits on a ballista placed on the stage. It stays
/// on the ballista's seat and only turns (towards TargetRotate, which the stick or the network sets);
/// Dismount puts it back on its feet beside the ballista.
/// </summary>
public class CharacterStateMountableBallista : CharacterState
{
	/// <summary>How far beside the ballista the rider stands after getting off.</summary>
	public const float DISMOUNT_DISTANCE = 1.5f;

	private readonly PlacementObject m_Ballista;

	public CharacterStateMountableBallista(Character owner, PlacementObject ballista) : base(owner)
	{
		m_Ballista = ballista;
	}

	public PlacementObject Ballista
	{
		get { return m_Ballista; }
	}

	public override int GetID()
	{
		return (int)Character.StateID.OnMountableBallista;
	}

	public override void Start()
	{
		owner.ActingAction = Character.ActingActionMode.None;
		owner.MoveState = Character.MoveStateType.Stop;
		owner.MoveSpeed = 0f;
		owner.MoveDirection = Vector3.zero;
		if (m_Ballista != null)
		{
			owner.myTransform.position = m_Ballista.myTransform.position;
			owner.myTransform.rotation = m_Ballista.myTransform.rotation;
			owner.TargetRotate = owner.myTransform.rotation;
		}
		owner.PlayMotionIdle();
	}

	public override IState Update()
	{
		if (m_Ballista == null || owner.IsDead())
		{
			owner.Idle(true);
			return owner.StateContext != null ? owner.StateContext.CurrentState : this;
		}
		// The rider stays on the seat; the ballista turns with it.
		owner.myTransform.position = m_Ballista.myTransform.position;
		m_Ballista.myTransform.rotation = owner.myTransform.rotation;
		return this;
	}

	/// <summary>Gets off: the character stands beside the ballista, idle.</summary>
	public void Dismount()
	{
		if (m_Ballista != null)
		{
			owner.myTransform.position = m_Ballista.myTransform.position - owner.myTransform.forward * DISMOUNT_DISTANCE;
		}
		owner.Idle(true);
	}

	public override bool IsThinkingValid() { return false; }
	public override bool IsEnablePush() { return false; }
	public override bool IsEnablePlayAdventureSkill() { return false; }
}
