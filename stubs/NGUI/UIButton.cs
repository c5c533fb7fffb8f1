// Stand-in for the NGUI kit's buttons and messages: UIButtonColor, UIButton, UIButtonMessage,
// UIButtonScale and UICamera (which delivers clicks), with NGUITools and NGUIText helpers.
using System.Collections.Generic;
using UnityEngine;

public partial class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	protected Color mDefaultColor;
	protected bool mInitDone;
	protected State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }

	/// <summary>The colour of the target widget in its normal state.</summary>
	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mDefaultColor; }
		set { if (!mInitDone) OnInit(); mDefaultColor = value; if (mState == State.Normal) ApplyColor(value); }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		var w = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	protected virtual void Awake() { if (!mInitDone) OnInit(); }

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		mState = state;
		switch (state)
		{
			case State.Hover: ApplyColor(hover); break;
			case State.Pressed: ApplyColor(pressed); break;
			case State.Disabled: ApplyColor(disabledColor); break;
			default: ApplyColor(mDefaultColor); break;
		}
	}

	public void UpdateColor(bool instant) { SetState(mState, instant); }
	/// <summary>The older form: the first argument enables or disables the button.</summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate) { SetState(shouldBeEnabled ? State.Normal : State.Disabled, immediate); }

	void ApplyColor(Color c)
	{
		if (tweenTarget == null) return;
		var w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) w.color = c;
	}
}

public partial class UIButton : UIButtonColor
{
	public static UIButton current;

	public bool dragHighlight;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>A button takes clicks while it is enabled and its collider is on.</summary>
	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			var col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			var col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public partial class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		if (includeChildren)
		{
			foreach (var t in target.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public partial class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	Vector3 mScale;
	bool mStarted;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}
	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		tweenTarget.localScale = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
	}
}

/// <summary>The kit's event camera: it delivers touches as messages (OnClick, OnPress, ...) to the touched object.</summary>
public partial class UICamera : MonoBehaviour
{
	public static UICamera current;
	public static Camera currentCamera;
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static int currentTouchID = -1;
	public static Vector2 lastTouchPosition;

	public LayerMask eventReceiverMask = -1;
	public float rangeDistance = -1f;
	public bool useMouse = true;
	public bool useTouch = true;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	/// <summary>Sends a message to an object, as the camera does for each event it raises.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A tap on an object: press, release and click, as the kit raises them for a touch that does not move.
	/// Like the kit's ray, it reaches only an active object whose collider is enabled; it says whether it did.
	/// </summary>
	public static bool Click(GameObject go)
	{
		var col = go == null || !go.activeInHierarchy ? null : go.GetComponent<Collider>();
		if (col == null || !col.enabled) return false;
		lastHit = new RaycastHit { collider = col, point = go.transform.position, normal = Vector3.back };
		hoveredObject = go;
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		selectedObject = go;
		return true;
	}
}

public static partial class NGUITools
{
	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
	public static void SetActive(GameObject go, bool state, bool compatibilityMode) { if (go != null) go.SetActive(state); }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static GameObject AddChild(GameObject parent) { return AddChild(parent, (GameObject)null); }
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = prefab == null ? new GameObject() : (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			var t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}

public static partial class NGUIText
{
	public static Color ParseColor(string text) { return ParseColor(text, 0); }
	/// <summary>Parses a colour written as six hex digits (RRGGBB) at the given offset.</summary>
	public static Color ParseColor(string text, int offset)
	{
		int r = (Hex(text[offset]) << 4) | Hex(text[offset + 1]);
		int g = (Hex(text[offset + 2]) << 4) | Hex(text[offset + 3]);
		int b = (Hex(text[offset + 4]) << 4) | Hex(text[offset + 5]);
		return new Color(r / 255f, g / 255f, b / 255f);
	}
	static int Hex(char c)
	{
		if (c >= '0' && c <= '9') return c - '0';
		if (c >= 'a' && c <= 'f') return c - 'a' + 10;
		if (c >= 'A' && c <= 'F') return c - 'A' + 10;
		return 0xF;
	}
}

/// <summary>Binds a key (the device back key, for example) to a click on this object.</summary>
public partial class UIKeyBinding : MonoBehaviour
{
	public KeyCode keyCode = KeyCode.None;
}
