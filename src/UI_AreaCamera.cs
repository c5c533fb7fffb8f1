using UnityEngine;

/// <summary>
/// The area map's 3D camera. The map lies in the XY plane with Z toward the viewer (up is
/// Vector3.back); touch states drag, rotate and zoom the camera over it, and tracking states glide
/// it to a location's character and back.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UI_AreaCamera : MonoBehaviour
{
	[SerializeField]
	private float m_MoveSwitchValue = 12f;
	[SerializeField]
	private float m_TouchMoveScale = 1f;
	[SerializeField]
	private float m_MinPitchAngle = 30f;
	[SerializeField]
	private float m_RotateSwitchAngle = 8f;
	[SerializeField]
	private float m_ZoomSwitchValue = 20f;
	[SerializeField]
	private float m_ZoomScale = 1f;
	[SerializeField]
	private float m_MinGroundDistance = 100f;
	[SerializeField]
	private float m_MaxGroundDistance = 3000f;
	/// <summary>
	/// The rectangle of the ground that the camera's look point may cover when moved with a clamp.
	/// </summary>
	[SerializeField]
	private Rect m_MovableArea = new Rect(-2000f, -2000f, 4000f, 4000f);
	[SerializeField]
	private AnimationCurve m_TrackingCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	private readonly StateContext<UI_AreaCamera> m_StateContext = new StateContext<UI_AreaCamera>();
	private static readonly Plane s_Ground = new Plane(Vector3.back, Vector3.zero);

	public UI_Area Area { get; private set; }
	public bool CanUserControl { get; set; }
	public float TouchControlTime { get; set; }

	public StateContext<UI_AreaCamera> StateContext { get { return m_StateContext; } }
	public float MoveSwitchValue { get { return m_MoveSwitchValue; } }
	public float TouchMoveScale { get { return m_TouchMoveScale; } }
	public float MinPitchAngle { get { return m_MinPitchAngle; } }
	public float RotateSwitchAngle { get { return m_RotateSwitchAngle; } }
	public float ZoomSwitchValue { get { return m_ZoomSwitchValue; } }
	public AnimationCurve TrackingCurve { get { return m_TrackingCurve; } }

	public void Setup(UI_Area area)
	{
		Area = area;
		CanUserControl = true;
		if (m_StateContext.CurrentState == null)
		{
			m_StateContext.SetState(new AreaCameraTouchIdolState(this, Vector3.zero), true);
		}
	}

	private void Update()
	{
		if (Area != null && Area.CurrentPlace == UI_Area.Place.Location && m_StateContext.CurrentState is AreaCameraTouchState)
		{
			// Entering a location whose character stands on the map glides the camera to it.
			LocationModel.Param location = GlobalDataManager.I.m_CurrentLocation;
			if (location != null && Area.LocationNpcs.ContainsKey(location.locationId))
			{
				m_StateContext.SetState(new AreaCameraTargetTrackingState(this), true);
			}
		}
		m_StateContext.Update();
	}

	private void OnDestroy()
	{
		m_StateContext.OnDestroy();
	}

	/// <summary>
	/// Moves the camera; with clamp the look point is kept inside the movable area.
	/// </summary>
	public void Move(Vector3 move, bool clamp)
	{
		transform.position += move;
		if (!clamp)
		{
			return;
		}
		Vector3 look = GetLookGround(transform);
		Vector3 clamped = new Vector3(Mathf.Clamp(look.x, m_MovableArea.xMin, m_MovableArea.xMax), Mathf.Clamp(look.y, m_MovableArea.yMin, m_MovableArea.yMax), look.z);
		transform.position += clamped - look;
	}

	/// <summary>
	/// Turns the camera about the vertical axis through the ground point it looks at.
	/// </summary>
	public void RotateAroundLook(float angle)
	{
		if (!CanUserControl)
		{
			return;
		}
		transform.RotateAround(GetLookGround(transform), Vector3.back, angle);
	}

	/// <summary>
	/// Moves along the view toward (positive) or away from the ground, within the distance limits.
	/// </summary>
	public void Zoom(float amount)
	{
		if (!CanUserControl)
		{
			return;
		}
		Vector3 look = GetLookGround(transform);
		float distance = Vector3.Distance(transform.position, look);
		float next = Mathf.Clamp(distance - amount * m_ZoomScale, m_MinGroundDistance, m_MaxGroundDistance);
		transform.position = look - transform.forward * next;
	}

	/// <summary>
	/// The ground point under the screen centre.
	/// </summary>
	public bool ScreenCenterToGround(out Vector3 hitPos)
	{
		Ray ray = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
		float enter;
		if (s_Ground.Raycast(ray, out enter))
		{
			hitPos = ray.GetPoint(enter);
			return true;
		}
		hitPos = Vector3.zero;
		return false;
	}

	/// <summary>
	/// The ground point that a transform looks at along its forward axis; when it looks away from
	/// the ground, the point straight below it.
	/// </summary>
	public Vector3 GetLookGround(Transform trans)
	{
		Ray ray = new Ray(trans.position, trans.forward);
		float enter;
		if (s_Ground.Raycast(ray, out enter))
		{
			return ray.GetPoint(enter);
		}
		Vector3 p = trans.position;
		return new Vector3(p.x, p.y, 0f);
	}

	/// <summary>
	/// The angle in degrees between the ground and the line from the camera to the point.
	/// </summary>
	public float PitchAngleOnPoint(Vector3 point)
	{
		Vector3 dir = point - transform.position;
		if (dir.sqrMagnitude <= 0f)
		{
			return 90f;
		}
		return Mathf.Asin(Mathf.Abs(dir.z) / dir.magnitude) * Mathf.Rad2Deg;
	}
}
