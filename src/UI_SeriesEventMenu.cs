using UnityEngine;

/// <summary>
/// The menu of a series event, laid over the area map.
/// </summary>
public class UI_SeriesEventMenu : MonoBehaviour
{
}
