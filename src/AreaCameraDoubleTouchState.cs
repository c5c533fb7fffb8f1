using UnityEngine;

/// <summary>
/// Two fingers on the map: decides from the first movement whether the gesture twists (rotate) or
/// pinches (zoom), then runs that sub state until a finger is lifted.
/// </summary>
public class AreaCameraDoubleTouchState : AreaCameraTouchState, IAreaCameraDoubleTouchController
{
	private AreaCameraDoubleTouchSubState m_subState;
	private float m_startDistance;
	private float m_startAngle;
	private float m_lastDistance;
	private float m_lastAngle;
	private bool m_started;

	public AreaCameraDoubleTouchState(UI_AreaCamera owner) : base(owner)
	{
	}

	public int TouchCount
	{
		get { return m_touchCount; }
	}

	public override void TouchControl()
	{
		base.TouchControl();
		owner.TouchControlTime = Time.time;

		if (m_touchCount < 2)
		{
			TransitionToIdle();
			return;
		}

		float distance = (m_pos2 - m_pos1).magnitude;
		float angle = FingerAngle();
		if (!m_started)
		{
			m_started = true;
			m_startDistance = m_lastDistance = distance;
			m_startAngle = m_lastAngle = angle;
			return;
		}

		if (m_subState == null)
		{
			// The first clear movement decides the mode: a twist beyond RotateSwitchAngle rotates,
			// a pinch beyond ZoomSwitchValue zooms.
			if (Mathf.Abs(Mathf.DeltaAngle(m_startAngle, angle)) >= owner.RotateSwitchAngle)
			{
				m_subState = new AreaCameraTouchRotateState(this);
			}
			else if (Mathf.Abs(distance - m_startDistance) >= owner.ZoomSwitchValue)
			{
				m_subState = new AreaCameraTouchZoomState(this);
			}
		}

		if (m_subState != null)
		{
			m_subState.DoubleTouchControl();
		}

		m_lastDistance = distance;
		m_lastAngle = angle;
	}

	public void Rotate()
	{
		owner.RotateAroundLook(Mathf.DeltaAngle(m_lastAngle, FingerAngle()));
	}

	public void Zoom()
	{
		owner.Zoom((m_pos2 - m_pos1).magnitude - m_lastDistance);
	}

	public void TransitionToIdle()
	{
		owner.StateContext.SetState(new AreaCameraTouchIdolState(owner, Vector3.zero), true);
	}

	private float FingerAngle()
	{
		Vector2 d = m_pos2 - m_pos1;
		return Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
	}
}
