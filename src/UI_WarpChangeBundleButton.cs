using UnityEngine;

/// <summary>
/// Switches between the warp destinations of a multi-warp area event. Its prefab's button wiring does the switch.
/// </summary>
public class UI_WarpChangeBundleButton : MonoBehaviour
{
}
