using UnityEngine;

/// <summary>
/// Panel of the helper (or the co-op buddy) on the HUD. It sits beside the minimap, on the side
/// the minimap is on.
/// </summary>
public class UI_InGameHelper : UI_InGameCharacter
{
	public static readonly Vector3 RightPosition = new Vector3(-250f, 80f, 0f);
	public static readonly Vector3 LeftPosition = new Vector3(250f, 80f, 0f);

	public void SetupPosition(bool isMiniMapLeft)
	{
		transform.localPosition = isMiniMapLeft ? LeftPosition : RightPosition;
	}
}
