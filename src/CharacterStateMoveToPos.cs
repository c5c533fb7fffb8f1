using UnityEngine;

/// <summary>
/// キャラクターステートの指定位置移動: the character walks to a position (runs when forced or when the
/// position is far) and stands idle once it is there. It gives up when it makes no headway, for
/// example against a wall, after STUCK_TIME seconds.
/// </summary>
public class CharacterStateMoveToPos : CharacterState
{
	/// <summary>Closer than this (flat distance) counts as arrived.</summary>
	public const float ARRIVE_DISTANCE = 0.2f;
	/// <summary>Farther than this the character runs even when not forced to.</summary>
	public const float RUN_DISTANCE = 4.0f;
	public const float STUCK_TIME = 1.0f;

	private Vector3 m_TargetPos;
	private readonly bool m_IsForcedRun;
	private float m_StuckTime;
	private float m_LastRest;
	private bool m_IsArrived;

	public CharacterStateMoveToPos(Character owner, Vector3 position, bool isForcedRun) : base(owner)
	{
		m_TargetPos = position;
		m_IsForcedRun = isForcedRun;
	}

	public Vector3 TargetPos
	{
		get { return m_TargetPos; }
		set { m_TargetPos = value; }
	}

	public bool IsForcedRun
	{
		get { return m_IsForcedRun; }
	}

	public bool IsArrived
	{
		get { return m_IsArrived; }
	}

	public override int GetID()
	{
		return (int)Character.StateID.MoveToPos;
	}

	public override void Start()
	{
		owner.ActingAction = Character.ActingActionMode.None;
		m_StuckTime = 0f;
		m_LastRest = RestDistance();
		m_IsArrived = m_LastRest <= ARRIVE_DISTANCE;
		if (m_IsArrived)
		{
			return;
		}
		if (m_IsForcedRun || m_LastRest > RUN_DISTANCE)
		{
			owner.MoveState = Character.MoveStateType.Run;
			owner.MoveSpeed = owner.RunSpeed;
			owner.PlayMotionRun();
		}
		else
		{
			owner.MoveState = Character.MoveStateType.Walk;
			owner.MoveSpeed = owner.WalkSpeed;
			owner.PlayMotionWalk();
		}
		Steer();
	}

	public override IState Update()
	{
		if (owner.IsDead())
		{
			return this;
		}
		float rest = RestDistance();
		if (m_IsArrived || rest <= ARRIVE_DISTANCE)
		{
			return Arrive();
		}
		// Slow down on the last step so the character does not run past the point.
		float step = owner.MoveSpeed * owner.DeltaTime3D;
		if (step > rest && owner.DeltaTime3D > 0f)
		{
			owner.MoveSpeed = rest / owner.DeltaTime3D;
		}
		if (m_LastRest - rest < 0.001f && owner.DeltaTime3D > 0f)
		{
			m_StuckTime += owner.DeltaTime3D;
			if (m_StuckTime >= STUCK_TIME)
			{
				return Arrive();
			}
		}
		else
		{
			m_StuckTime = 0f;
		}
		m_LastRest = rest;
		Steer();
		return this;
	}

	public override void OnExit(IState nextState)
	{
		owner.MoveSpeed = 0f;
		owner.MoveDirection = Vector3.zero;
		owner.MoveState = Character.MoveStateType.Stop;
	}

	private float RestDistance()
	{
		Vector3 diff = m_TargetPos - owner.myTransform.position;
		diff.y = 0f;
		return diff.magnitude;
	}

	private void Steer()
	{
		Vector3 diff = m_TargetPos - owner.myTransform.position;
		diff.y = 0f;
		if (diff == Vector3.zero)
		{
			return;
		}
		owner.MoveDirection = diff.normalized;
		owner.TargetRotate = Quaternion.LookRotation(diff.normalized);
	}

	private IState Arrive()
	{
		m_IsArrived = true;
		owner.MoveSpeed = 0f;
		owner.MoveDirection = Vector3.zero;
		owner.Idle(true);
		return owner.StateContext != null ? owner.StateContext.CurrentState : this;
	}
}
