using UnityEngine;

/// <summary>
/// The dialog choosing a random accessory. Only one is open at a time; Destroy removes it.
/// </summary>
public class UI_SelectRandomAccessory : MonoBehaviour
{
	private static UI_SelectRandomAccessory s_Instance;

	private void Awake()
	{
		s_Instance = this;
	}

	private void OnDestroy()
	{
		if (s_Instance == this)
		{
			s_Instance = null;
		}
	}

	public static void Destroy()
	{
		if (s_Instance != null)
		{
			Object.Destroy(s_Instance.gameObject);
			s_Instance = null;
		}
	}
}
