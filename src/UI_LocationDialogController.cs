using System;
using UnityEngine;

/// <summary>
/// The dialog a location opens instead of its quest list (from the location's dialog info):
/// shows the location's name; Close ends it.
/// </summary>
public class UI_LocationDialogController : MonoBehaviour
{
	[SerializeField]
	private UILabel m_TitleLabel;

	private Action m_OnClose;

	public LocationModel.Param Location { get; private set; }

	public void Open(LocationModel.Param location, Action onClose)
	{
		Location = location;
		m_OnClose = onClose;
		m_TitleLabel.text = location.name;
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
