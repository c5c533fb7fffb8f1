using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The column of web link buttons on the area map. Other screens hide it while they are open and
/// show it again (after a delay) when they close.
/// </summary>
public class UI_AreaLinkToWebList : MonoBehaviour
{
	[SerializeField]
	private List<UI_AreaWebViewButton> m_Buttons = new List<UI_AreaWebViewButton>();

	public int count
	{
		get { return m_Buttons.Count; }
	}

	public void Show(float delay)
	{
		CancelInvoke("ShowNow");
		if (delay <= 0f)
		{
			ShowNow();
		}
		else
		{
			Invoke("ShowNow", delay);
		}
	}

	private void ShowNow()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		CancelInvoke("ShowNow");
		gameObject.SetActive(false);
	}
}
