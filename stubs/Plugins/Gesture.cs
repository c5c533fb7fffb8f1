// Stand-in for the Input.Touches gesture plug-in: the static Gesture events the game listens to, raised by the host program that feeds input.
using UnityEngine;

/// <summary>Where a drag is.</summary>
public partial class DragInfo
{
	/// <summary>Screen position of the finger.</summary>
	public Vector2 pos;

	public DragInfo(Vector2 pos) { this.pos = pos; }
}

/// <summary>A swipe, from where it started to where it ended.</summary>
public partial class SwipeInfo
{
	/// <summary>Direction of the swipe in degrees, counter-clockwise from screen right (0 right, 90 up, 180 left, 270 down).</summary>
	public float angle;

	public SwipeInfo(Vector2 start, Vector2 end)
	{
		Vector2 d = end - start;
		angle = Mathf.Repeat(Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg, 360f);
	}
}

/// <summary>
/// Gesture events. The game subscribes; the host program reports the player's input through the
/// raising methods (TouchDown, Touch, TouchUp, ShortTap, LongTap, DragStart, Drag, DragEnd, Swipe, Pinch).
/// </summary>
public static partial class Gesture
{
	public delegate void TouchDownHandler(Vector2 pos);
	public delegate void TouchHandler(Vector2 pos);
	public delegate void TouchUpHandler(Vector2 pos);
	public delegate void ShortTapHandler(Vector2 pos);
	public delegate void LongTapHandler(Vector2 pos);
	public delegate void DraggingStartHandler(DragInfo dragInfo);
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void DraggingEndHandler(DragInfo dragInfo);
	public delegate void SwipeHandler(SwipeInfo swipeInfo);
	public delegate void PinchHandler(float magnitude);

	public static event TouchDownHandler onTouchDownE;
	public static event TouchHandler onTouchE;
	public static event TouchUpHandler onTouchUpE;
	public static event ShortTapHandler onShortTapE;
	public static event LongTapHandler onLongTapE;
	public static event DraggingStartHandler onDraggingStartE;
	public static event DraggingHandler onDraggingE;
	public static event DraggingEndHandler onDraggingEndE;
	public static event SwipeHandler onSwipeE;
	public static event PinchHandler onPinchE;

	/// <summary>A finger went down at the screen position.</summary>
	public static void TouchDown(Vector2 pos) { if (onTouchDownE != null) onTouchDownE(pos); }
	/// <summary>A finger is held at the screen position (each frame while down).</summary>
	public static void Touch(Vector2 pos) { if (onTouchE != null) onTouchE(pos); }
	/// <summary>A finger was lifted at the screen position.</summary>
	public static void TouchUp(Vector2 pos) { if (onTouchUpE != null) onTouchUpE(pos); }
	/// <summary>A quick tap at the screen position.</summary>
	public static void ShortTap(Vector2 pos) { if (onShortTapE != null) onShortTapE(pos); }
	/// <summary>A finger held still at the screen position.</summary>
	public static void LongTap(Vector2 pos) { if (onLongTapE != null) onLongTapE(pos); }
	/// <summary>A drag began at the screen position.</summary>
	public static void DragStart(Vector2 pos) { if (onDraggingStartE != null) onDraggingStartE(new DragInfo(pos)); }
	/// <summary>A drag moved to the screen position.</summary>
	public static void Drag(Vector2 pos) { if (onDraggingE != null) onDraggingE(new DragInfo(pos)); }
	/// <summary>A drag ended at the screen position.</summary>
	public static void DragEnd(Vector2 pos) { if (onDraggingEndE != null) onDraggingEndE(new DragInfo(pos)); }
	/// <summary>A swipe from one screen position to another.</summary>
	public static void Swipe(Vector2 start, Vector2 end) { if (onSwipeE != null) onSwipeE(new SwipeInfo(start, end)); }
	/// <summary>Two fingers moved apart (positive) or together (negative) by the given amount.</summary>
	public static void Pinch(float magnitude) { if (onPinchE != null) onPinchE(magnitude); }
}
