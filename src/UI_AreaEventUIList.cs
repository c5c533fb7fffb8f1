using UnityEngine;

/// <summary>
/// The event pictures and buttons laid over the area map; hidden while a location is open.
/// </summary>
public class UI_AreaEventUIList : MonoBehaviour
{
	public void HideImmediate()
	{
		gameObject.SetActive(false);
	}

	public void ShowImmediate()
	{
		gameObject.SetActive(true);
	}
}
