using UnityEngine;

/// <summary>
/// The tutorial finger that points at the button to press next.
/// </summary>
public class UI_Finger : MonoBehaviour
{
	private const string PREFAB_PATH = "UI/Prefabs/UI_Finger";

	/// <summary>Makes a finger; the caller places it on its button.</summary>
	public static UI_Finger Create()
	{
		var go = Instantiate(Resources.Load(PREFAB_PATH)) as GameObject;
		return go.GetComponent<UI_Finger>();
	}
}
