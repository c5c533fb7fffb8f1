using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialog that tells the player the game waits on something (a status being fetched). Any that are
/// up are closed when the screen that showed them goes.
/// </summary>
public class UI_WaitStatusDialog : MonoBehaviour
{
	private static readonly List<UI_WaitStatusDialog> s_Dialogs = new List<UI_WaitStatusDialog>();

	void Awake()
	{
		s_Dialogs.Add(this);
	}

	void OnDestroy()
	{
		s_Dialogs.Remove(this);
	}

	/// <summary>Closes every wait dialog that is up.</summary>
	public static void CloseWaitStatusDialog()
	{
		foreach (UI_WaitStatusDialog dialog in s_Dialogs.ToArray())
		{
			if (dialog != null)
			{
				Destroy(dialog.gameObject);
			}
		}
		s_Dialogs.Clear();
	}
}
