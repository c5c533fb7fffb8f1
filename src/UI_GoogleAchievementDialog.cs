using System;
using UnityEngine;

/// <summary>
/// Asks the player to link the game to the platform's achievements: OK runs the accept callback,
/// the other button the cancel callback. Each callback closes the dialog itself.
/// </summary>
public class UI_GoogleAchievementDialog : MonoBehaviour
{
	private Action m_OnAccept;
	private Action m_OnCancel;

	public void Open(Action onAccept, Action onCancel)
	{
		m_OnAccept = onAccept;
		m_OnCancel = onCancel;
		gameObject.SetActive(true);
	}

	void OnButton(GameObject buttonObj)
	{
		Action action = buttonObj.name == "Button OK" ? m_OnAccept : m_OnCancel;
		m_OnAccept = null;
		m_OnCancel = null;
		Util.SafeInvoke(action);
	}
}
