using UnityEngine;

/// <summary>
/// キャラクターステートのワープ: the character flies along the arc a MoveWarp device shot it on.
/// It cannot be hit, act or be pushed on the way. At the end of the arc PrepareGround runs (the
/// landing motion), the character stays still for GroundStiffTime and then stands idle.
/// </summary>
public class CharacterStateWarp : CharacterState
{
	public const float DEFAULT_GROUND_STIFF_TIME = 0.3f;

	private readonly MoveWarp m_MoveWarp;
	private bool m_IsGrounded;
	private float m_StiffTime;
	private bool m_ColliderWasEnabled;

	public CharacterStateWarp(Character owner, MoveWarp moveWarp) : base(owner)
	{
		m_MoveWarp = moveWarp;
	}

	public MoveWarp MoveWarp
	{
		get { return m_MoveWarp; }
	}

	public bool IsGrounded
	{
		get { return m_IsGrounded; }
	}

	/// <summary>How long the character stays still after landing.</summary>
	protected virtual float GroundStiffTime
	{
		get { return DEFAULT_GROUND_STIFF_TIME; }
	}

	public override int GetID()
	{
		return (int)Character.StateID.Warp;
	}

	public override void Start()
	{
		m_IsGrounded = false;
		m_StiffTime = 0f;
		owner.ActingAction = Character.ActingActionMode.Normal;
		owner.MoveState = Character.MoveStateType.Stop;
		owner.MoveSpeed = 0f;
		owner.MoveDirection = Vector3.zero;
		Collider col = owner.collider;
		m_ColliderWasEnabled = col != null && col.enabled;
		if (col != null)
		{
			col.enabled = false;
		}
		if (IsCannon)
		{
			foreach (CharacterStatus status in owner.GetStatusList())
			{
				if (status != null)
				{
					status.OnStartCannonWarp();
				}
			}
		}
	}

	public override IState Update()
	{
		float dt = owner.DeltaTime3D;
		if (!m_IsGrounded)
		{
			MoveWarp.Flight flight = m_MoveWarp != null ? m_MoveWarp.GetFlight(owner) : null;
			if (flight != null)
			{
				flight.elapsed += dt;
				owner.myTransform.position = flight.GetPosition();
				owner.TargetRotate = Quaternion.LookRotation(flight.GetDirection());
				owner.myTransform.rotation = owner.TargetRotate;
				if (!flight.IsEnd)
				{
					return this;
				}
			}
			m_IsGrounded = true;
			if (m_MoveWarp != null)
			{
				m_MoveWarp.Land(owner);
			}
			PrepareGround();
		}
		m_StiffTime += dt;
		if (m_StiffTime < GroundStiffTime)
		{
			return this;
		}
		owner.Idle(true);
		return owner.StateContext != null ? owner.StateContext.CurrentState : this;
	}

	public override void OnExit(IState nextState)
	{
		if (m_MoveWarp != null)
		{
			m_MoveWarp.Land(owner);
		}
		Collider col = owner.collider;
		if (col != null && m_ColliderWasEnabled)
		{
			col.enabled = true;
		}
		owner.ActingAction = Character.ActingActionMode.None;
		if (IsCannon)
		{
			foreach (CharacterStatus status in owner.GetStatusList())
			{
				if (status != null)
				{
					status.OnCompleteCannonWarp();
				}
			}
		}
	}

	/// <summary>Called once when the arc ends, before the landing stiffness.</summary>
	public virtual void PrepareGround()
	{
	}

	private bool IsCannon
	{
		get { return this is CharacterStateCannonWarp; }
	}

	public override bool IsThinkingValid() { return false; }
	public override bool IsEnableControl() { return false; }
	public override bool IsEnablePlaySkill() { return false; }
	public override bool IsEnablePlayAdventureSkill() { return false; }
	public override bool IsEnableShootBullet() { return false; }
	public override bool IsEnableDamage() { return false; }
	public override bool IsEnableDie() { return false; }
	public override bool IsEnablePush() { return false; }
	public override bool IsEnableRotate() { return false; }
}
