using UnityEngine;

/// <summary>
/// The notice recommending advanced jobs, shown over the area map.
/// </summary>
public class UI_AdvancedRecommend : MonoBehaviour
{
}
