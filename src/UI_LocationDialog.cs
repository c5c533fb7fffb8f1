using System;
using UnityEngine;

/// <summary>
/// A location's dialog built from the server's reply: title and text; Close ends it.
/// </summary>
public class UI_LocationDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MessageLabel;

	private Action m_OnClose;

	public void Open(LocationDialogParam.LocationDialog dialog, Action onClose)
	{
		m_OnClose = onClose;
		m_TitleLabel.text = dialog.title;
		m_MessageLabel.text = dialog.message;
	}

	private void OnButton(GameObject buttonObj)
	{
		if (buttonObj.name == "Close")
		{
			Action onClose = m_OnClose;
			m_OnClose = null;
			Util.SafeInvoke(onClose);
		}
	}
}
