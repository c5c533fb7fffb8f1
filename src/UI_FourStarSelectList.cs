using UnityEngine;

/// <summary>
/// The list of four-star characters offered on a four-star trial quest.
/// </summary>
public class UI_FourStarSelectList : MonoBehaviour
{
}
