using UnityEngine;

/// <summary>
/// Switches between the areas of a multi-area event; shown once the first area is cleared. Its prefab's button wiring does the switch.
/// </summary>
public class UI_AreaChangeBundleButton : MonoBehaviour
{
}
