using System;
using UnityEngine;

/// <summary>
/// The room owner's comment editor: the decide button hands back the typed text, the close button
/// only closes.
/// </summary>
public class UI_KrUpdateLobbyComment : MonoBehaviour
{
	[SerializeField] private UIInput m_Input;

	private Action<string> m_OnDecide;
	private Action m_OnClose;

	public void Setup(string comment, Action<string> onDecide, Action onClose)
	{
		m_Input.value = comment;
		m_OnDecide = onDecide;
		m_OnClose = onClose;
	}

	void OnClickDecide()
	{
		if (m_OnDecide != null)
		{
			m_OnDecide(m_Input.value);
		}
	}

	void OnClickClose()
	{
		if (m_OnClose != null)
		{
			m_OnClose();
		}
	}
}
