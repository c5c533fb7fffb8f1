using UnityEngine;

/// <summary>
/// On-screen stick that moves the own character. Touch input sets its direction (x right, y
/// forward, length 0..1); the user controller reads Direction every frame. The move circle shows
/// where the stick is held; the power controller beside it holds the skill buttons.
/// </summary>
public class VirtualStick : MonoBehaviour
{
	[SerializeField]
	private GameObject m_MoveCircle;
	[SerializeField]
	private GameObject m_MoveCircleCenter;

	public PowerController powerController;

	/// <summary>Screen pixels the finger drags for the stick's full length.</summary>
	private const float DRAG_RADIUS = 100f;

	private Vector2 m_Direction = Vector2.zero;
	private bool m_IsDisp = true;
	private Vector2 m_DragStartPos;

	/// <summary>
	/// Where the stick points; zero when it is not held.
	/// </summary>
	public Vector2 Direction
	{
		get { return m_Direction; }
	}

	public bool IsTouching { get; private set; }

	private void Awake()
	{
		if (powerController == null)
		{
			powerController = gameObject.AddComponent<PowerController>();
		}
		m_MoveCircle.SetActive(false);
	}

	/// <summary>
	/// Touch input holds the stick towards direction; a length over 1 is cut to 1. The stick only
	/// moves the character while it is shown.
	/// </summary>
	public void SetDirection(Vector2 direction)
	{
		if (!m_IsDisp || !gameObject.activeInHierarchy)
		{
			return;
		}
		if (direction.magnitude > 1f)
		{
			direction = direction.normalized;
		}
		m_Direction = direction;
		IsTouching = true;
		m_MoveCircle.SetActive(true);
		m_MoveCircleCenter.transform.localPosition = new Vector3(direction.x, direction.y, 0f) * 50f;
	}

	/// <summary>
	/// The finger leaves the stick.
	/// </summary>
	public void OnTouchUpArrowAction()
	{
		m_Direction = Vector2.zero;
		IsTouching = false;
		m_MoveCircleCenter.transform.localPosition = Vector3.zero;
		m_MoveCircle.SetActive(false);
	}

	/// <summary>
	/// A hidden stick lets go and ignores input until it is shown again.
	/// </summary>
	public void SetVirtualStickDisp(bool isDisp)
	{
		m_IsDisp = isDisp;
		if (!isDisp)
		{
			OnTouchUpArrowAction();
		}
	}

	/// <summary>
	/// Hides the move circle even while the stick is held; the stick lets go.
	/// </summary>
	public void HideMoveCircleForced()
	{
		OnTouchUpArrowAction();
	}

	/// <summary>A drag on the screen holds the stick: from where the finger went down to where it is.</summary>
	private void OnEnable()
	{
		Gesture.onDraggingStartE += OnDraggingStart;
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;
	}

	private void OnDisable()
	{
		Gesture.onDraggingStartE -= OnDraggingStart;
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;
		m_Direction = Vector2.zero;
		IsTouching = false;
	}

	private void OnDraggingStart(DragInfo info)
	{
		m_DragStartPos = info.pos;
	}

	private void OnDragging(DragInfo info)
	{
		SetDirection((info.pos - m_DragStartPos) / DRAG_RADIUS);
	}

	private void OnDraggingEnd(DragInfo info)
	{
		OnTouchUpArrowAction();
	}
}

/// <summary>
/// The skill part of the virtual stick.
/// </summary>
public class PowerController : MonoBehaviour
{
	public bool IsSkillVisible { get; private set; }

	public void SetSkillVisible(bool isVisible)
	{
		IsSkillVisible = isVisible;
	}
}
