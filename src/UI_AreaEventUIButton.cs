using UnityEngine;

/// <summary>
/// An extra event button laid over the location screen (shown per location, removed when it closes).
/// </summary>
public class UI_AreaEventUIButton : MonoBehaviour
{
}
