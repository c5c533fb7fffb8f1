// Stand-in for the NGUI kit's layout and input parts: UIGrid, UIInput, UIPopupList, UIProgressBar, UISlider,
// UIScrollView, UIDragScrollView, SpringPanel, UICenterOnChild, UIRoot, UIAnchor, UIStretch, UISpriteAnimation.
using System.Collections.Generic;
using UnityEngine;

public partial class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	public bool sorted;
	public System.Action onReposition;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		// Names are compared ordinally here, where NGUI's alphabetic sort uses the culture-aware
		// string.Compare, and Custom sorting leaves the children in hierarchy order.
		if (sorted || sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	/// <summary>Lays the children out in cells, line by line: right then down for Horizontal, down then right for Vertical.</summary>
	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (var t in GetChildList())
		{
			float depth = t.localPosition.z;
			// animateSmoothly and keepWithinPanel are never read, so each child jumps straight to
			// its cell, while NGUI can spring it there and keep the content within the panel.
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

public partial class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public int characterLimit;
	public string defaultText = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected string mValue = "";

	/// <summary>
	/// isSelected only stores a flag here, while in NGUI setting it selects or deselects the input.
	/// </summary>
	public bool isSelected { get; set; }

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = string.IsNullOrEmpty(value) ? defaultText : value;
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}
	public string text { get { return value; } set { this.value = value; } }

	public void Submit()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}
	public void RemoveFocus() { isSelected = false; }
}

public partial class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public UIAtlas atlas;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
	public bool isOpen { get; private set; }
}

public partial class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			// Only a Filled sprite foreground shows the value here, while NGUI also resizes other
			// foreground widgets.
			if (foregroundWidget is UISprite s && s.type == UISprite.Type.Filled) s.fillAmount = this.value;
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}
	public float alpha { get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; } set { if (foregroundWidget != null) foregroundWidget.alpha = value; } }
}

public partial class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }
}

public partial class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public System.Action onDragFinished;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool isDragging { get; private set; }

	/// <summary>Moves the content back to its start (the panel's clip offset to zero).</summary>
	public void ResetPosition()
	{
		// Only the clip offset is undone here, while NGUI places the content at its start from the
		// content bounds and the panel's pivot.
		var p = panel;
		if (p == null) return;
		Vector2 off = p.clipOffset;
		transform.localPosition -= new Vector3(-off.x, -off.y, 0f);
		p.clipOffset = Vector2.zero;
	}
	/// <summary>Moves the content by a relative amount, scrolling the clip region with it.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		var p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}
	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute), b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}
	public void DisableSpring()
	{
		var sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}
	/// <summary>
	/// These bodies are empty: false is always returned and nothing is restricted, dragged or
	/// repositioned, all of which NGUI's scroll view does.
	/// </summary>
	public bool RestrictWithinBounds(bool instant) { return false; }
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
	public void UpdatePosition() { }
}

public partial class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>Moves a panel toward a target position over frames.</summary>
public partial class SpringPanel : MonoBehaviour
{
	public static SpringPanel current;
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public System.Action onFinished;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.unscaledDeltaTime));
		var scroll = GetComponent<UIScrollView>();
		if (scroll != null) scroll.MoveRelative(after - before); else transform.localPosition = after;
		if ((after - target).sqrMagnitude < 0.01f)
		{
			if (scroll != null) scroll.MoveRelative(target - after); else transform.localPosition = target;
			enabled = false;
			if (onFinished != null) { current = this; onFinished(); current = null; }
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public partial class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public System.Action onFinished;
	/// <summary>Raised with the child that is being centred.</summary>
	public System.Action<GameObject> onStart;
	public GameObject centeredObject { get; private set; }

	/// <summary>Scrolls the parent panel so that the given child sits at its centre.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		centeredObject = target.gameObject;
		if (onStart != null) onStart(centeredObject);
		var scroll = GetComponentInParent<UIScrollView>();
		if (scroll == null) return;
		Vector3 offset = scroll.transform.InverseTransformPoint(target.position);
		var p = scroll.panel;
		Vector3 centre = p == null ? Vector3.zero : new Vector3(p.baseClipRegion.x + p.clipOffset.x, p.baseClipRegion.y + p.clipOffset.y, 0f);
		Vector3 move = centre - offset;
		move.z = 0f;
		SpringPanel.Begin(scroll.gameObject, scroll.transform.localPosition + move, springStrength).onFinished = onFinished;
	}
	public void Recenter()
	{
		Transform best = null;
		float bestDist = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - transform.position).sqrMagnitude;
			if (d < bestDist) { bestDist = d; best = t; }
		}
		CenterOn(best);
	}
}

public partial class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.FixedSize;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>
	/// FixedSizeOnMobiles gives manualHeight on every platform here, while NGUI uses it only on
	/// mobile platforms and the pixel-perfect height elsewhere.
	/// </summary>
	public int activeHeight { get { return scalingStyle == Scaling.PixelPerfect ? Mathf.Clamp(Screen.height, minimumHeight, maximumHeight) : manualHeight; } }
	public float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }
}

public partial class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// UIAnchor and UIStretch only hold their settings here and never move or resize anything,
	/// while NGUI's versions place the object in Update.
	/// </summary>
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
	/// <summary>When set, the anchor ignores the device's safe area on that axis.</summary>
	public bool ignoreSafeAreaX;
	public bool ignoreSafeAreaY;
}

public partial class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

	public Camera uiCamera;
	public GameObject container;
	public Style style = Style.None;
	public bool runOnlyOnce = true;
	public Vector2 relativeSize = Vector2.one;
	public Vector2 initialSize = Vector2.one;
	public Vector2 borderPadding = Vector2.zero;
}

/// <summary>Steps a sprite through the atlas sprites that start with namePrefix.</summary>
public partial class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;
	protected UISprite mSprite;
	protected float mDelta;
	protected int mIndex;
	protected bool mActive = true;
	protected List<string> mSpriteNames = new List<string>();

	public int framesPerSecond { get { return mFPS; } set { mFPS = value; } }
	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; RebuildSpriteList(); } } }
	public bool loop { get { return mLoop; } set { mLoop = value; } }
	public bool isPlaying { get { return mActive; } }
	public int frames { get { return mSpriteNames.Count; } }

	protected virtual void Start() { RebuildSpriteList(); }

	protected virtual void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		// Time.deltaTime follows Time.timeScale, so this stub's animation halts at a time scale of
		// zero, while NGUI's runs on unscaled real time.
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (rate < mDelta)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	public void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite != null && mSprite.atlas != null)
		{
			foreach (var s in mSprite.atlas.spriteList)
				if (string.IsNullOrEmpty(mPrefix) || s.name.StartsWith(mPrefix)) mSpriteNames.Add(s.name);
			mSpriteNames.Sort();
		}
	}
	public void Play() { mActive = true; }
	public void Pause() { mActive = false; }
	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[mIndex];
	}
	public void Reset() { ResetToBeginning(); }
}
