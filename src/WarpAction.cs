using UnityEngine;

/// <summary>
/// A monster's warp during one of its actions: for up to m_MoveTime seconds it slides along
/// m_MoveDirection (flat) at m_MoveSpeed towards m_TargetPos, stopping once within m_PlayRange of
/// it. The warp ends early when the monster leaves the action it started in (m_State) or dies.
/// At the end the monster faces where its target stood when the warp began (m_DefaultTargetPos)
/// and, in a synchronised room, the room owner sends the new position.
/// </summary>
public class WarpAction : ActionTimer
{
	public Vector3 m_TargetPos;
	public float m_PlayRange;
	public float m_MoveTime;
	public float m_MoveSpeed;
	/// <summary>The share of the distance covered per second; m_MoveSpeed was made from it.</summary>
	public float m_rate;
	public Vector3 m_MoveDirection;
	public CharacterStateAction m_State;
	public Vector3 m_DefaultTargetPos;

	private readonly Monster m_Owner;
	private bool m_HasDefaultTarget;

	public WarpAction(Monster owner)
	{
		m_Owner = owner;
	}

	public Monster Owner
	{
		get { return m_Owner; }
	}

	/// <summary>Starts the warp on the monster's action timers.</summary>
	public void StartAction()
	{
		if (m_Owner == null)
		{
			return;
		}
		m_HasDefaultTarget = m_Owner.TargetObject != null;
		m_Owner.RegisterActionTimer(this, m_MoveTime);
	}

	protected override bool IsCanceled
	{
		get
		{
			if (m_Owner == null || m_Owner.IsDead())
			{
				return true;
			}
			if (m_State != null && m_Owner.StateContext != null && m_Owner.StateContext.CurrentState != m_State)
			{
				return true;
			}
			return IsArrived();
		}
	}

	private bool IsArrived()
	{
		Vector3 rest = m_TargetPos - m_Owner.myTransform.position;
		rest.y = 0f;
		return rest.magnitude <= Mathf.Max(m_PlayRange, 0f);
	}

	protected override void OnTick(float dt)
	{
		if (m_MoveSpeed <= 0f || m_MoveDirection == Vector3.zero)
		{
			return;
		}
		Vector3 pos = m_Owner.myTransform.position;
		Vector3 rest = m_TargetPos - pos;
		rest.y = 0f;
		float step = Mathf.Min(m_MoveSpeed * dt, rest.magnitude);
		m_Owner.myTransform.position = pos + m_MoveDirection.normalized * step;
	}

	protected override void OnEnd()
	{
		if (m_Owner == null)
		{
			return;
		}
		if (m_HasDefaultTarget)
		{
			Vector3 look = m_DefaultTargetPos - m_Owner.myTransform.position;
			look.y = 0f;
			if (look != Vector3.zero)
			{
				m_Owner.myTransform.rotation = Quaternion.LookRotation(look);
				m_Owner.TargetRotate = m_Owner.myTransform.rotation;
			}
		}
		if (CoopManager.IsSynchronize && Singleton<CoopManager>.I.IsRoomOwner())
		{
			Coop_Model_Position model = new Coop_Model_Position();
			model.position = m_Owner.myTransform.position;
			model.direction = m_Owner.myTransform.rotation.eulerAngles.y;
			model.dest_object_id = Singleton<StageManager>.I.GetStageObjectId(m_Owner);
			Singleton<CoopManager>.I.SendInGameEventPacketBroadcast<Coop_Model_Position>(model, true, null);
		}
	}
}
