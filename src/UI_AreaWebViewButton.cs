using UnityEngine;

/// <summary>
/// A button on the area screen that opens a web page. Other screens can keep it hidden.
/// </summary>
public class UI_AreaWebViewButton : MonoBehaviour
{
	private string m_Url = string.Empty;
	private bool m_HideFlag;

	public string Url
	{
		get { return m_Url; }
	}

	public void Setup(string url)
	{
		m_Url = url;
		gameObject.SetActive(!m_HideFlag);
	}

	public void SetHideFlag(bool hide)
	{
		m_HideFlag = hide;
		gameObject.SetActive(!hide);
	}

	public void OnButton(GameObject buttonObj)
	{
		if (string.IsNullOrEmpty(m_Url))
		{
			return;
		}
		Singleton<NotificationManager>.I.Open(m_Url, null, true);
	}
}
