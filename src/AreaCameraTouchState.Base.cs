using UnityEngine;

/// <summary>
/// Base of the area camera's touch states: reads the touches of the frame (count and the first two
/// positions) and moves the camera over the map through the owner.
/// </summary>
public abstract class AreaCameraTouchState : StateBase<UI_AreaCamera>
{
	protected int m_touchCount;
	protected Vector2 m_pos1;
	protected Vector2 m_pos2;

	protected AreaCameraTouchState(UI_AreaCamera owner) : base(owner)
	{
	}

	public override IState Update()
	{
		TouchControl();
		return this;
	}

	/// <summary>
	/// Reads the touches; a held mouse button counts as one touch when no finger is down.
	/// </summary>
	public virtual void TouchControl()
	{
		m_touchCount = Input.touchCount;
		if (m_touchCount > 0)
		{
			m_pos1 = Input.GetTouch(0).position;
			if (m_touchCount > 1)
			{
				m_pos2 = Input.GetTouch(1).position;
			}
		}
		else if (Input.GetMouseButton(0))
		{
			m_touchCount = 1;
			m_pos1 = Input.mousePosition;
		}
	}

	/// <summary>
	/// Moves the camera and keeps it inside the map's movable area.
	/// </summary>
	protected void Move(Vector3 move)
	{
		owner.Move(move, true);
	}

	protected void MoveUnclamped(Vector3 move)
	{
		owner.Move(move, false);
	}
}
