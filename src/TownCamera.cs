using UnityEngine;

/// <summary>
/// The town's camera: glides over posLerpTime seconds to look at the selected building and back.
/// A drag on the screen moves the selected building while it is moving, over the ground under the finger.
/// </summary>
public class TownCamera : MonoBehaviour
{
	public float posLerpTime = 0.5f;

	[SerializeField]
	private Vector3 m_Offset = new Vector3(0f, -400f, -600f);

	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Time = -1f;
	private Vector3 m_Home;
	private Vector2 m_DragPos;

	private void Awake()
	{
		m_Home = transform.position;
	}

	private void OnEnable()
	{
		Gesture.onDraggingStartE += OnDraggingStart;
		Gesture.onDraggingE += OnDragging;
	}

	private void OnDisable()
	{
		Gesture.onDraggingStartE -= OnDraggingStart;
		Gesture.onDraggingE -= OnDragging;
	}

	private void OnDraggingStart(DragInfo info)
	{
		m_DragPos = info.pos;
	}

	private void OnDragging(DragInfo info)
	{
		Building building = Singleton<TownManager>.I.GetTargetBuilding();
		if (building != null)
		{
			building.MoveRelative(ScreenToGround(info.pos) - ScreenToGround(m_DragPos));
		}
		m_DragPos = info.pos;
	}

	/// <summary>
	/// The point of the town's ground (z = 0, which the camera looks at along +z) under a screen position.
	/// </summary>
	private Vector3 ScreenToGround(Vector2 pos)
	{
		return camera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, -transform.position.z));
	}

	public void LookAt(Transform target)
	{
		Glide(target.position + m_Offset);
	}

	public void ReturnHome()
	{
		Glide(m_Home);
	}

	private void Glide(Vector3 to)
	{
		m_From = transform.position;
		m_To = to;
		m_Time = 0f;
	}

	private void Update()
	{
		if (m_Time < 0f)
		{
			return;
		}
		m_Time += Time.deltaTime;
		float t = posLerpTime > 0f ? Mathf.Clamp01(m_Time / posLerpTime) : 1f;
		transform.position = Vector3.Lerp(m_From, m_To, t);
		if (t >= 1f)
		{
			m_Time = -1f;
		}
	}
}
