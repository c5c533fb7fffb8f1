using UnityEngine;

/// <summary>
/// The tower progress view of an event tower location, laid over its quest list.
/// </summary>
public class UI_EventTower : MonoBehaviour
{
}
