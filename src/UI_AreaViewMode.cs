using UnityEngine;

/// <summary>
/// Marks the area screen's share house view mode while it is open (added by the share house screens).
/// </summary>
public class UI_AreaViewMode : MonoBehaviour
{
}
