using UnityEngine;

/// <summary>
/// The background panel behind the area's lists: its height follows the list it backs (0 keeps the
/// layout height), and it has a plain look and a look for the event list.
/// </summary>
public class UI_CommonBG : MonoBehaviour
{
	[SerializeField] private UIWidget m_Background;
	[SerializeField] private UIWidget m_LocationImage;
	[SerializeField] private GameObject m_NormalRoot;
	[SerializeField] private GameObject m_EventRoot;

	private int m_DefaultHeight;
	private int m_DefaultLocationImageHeight;
	private bool m_IsInit;

	public float Height
	{
		set { m_Background.height = value > 0f ? (int)value : m_DefaultHeight; }
	}

	public float HeightLocationImg
	{
		set { m_LocationImage.height = value > 0f ? (int)value : m_DefaultLocationImageHeight; }
	}

	/// <summary>Puts the heights back to the layout's.</summary>
	public void Init()
	{
		if (!m_IsInit)
		{
			m_IsInit = true;
			m_DefaultHeight = m_Background.height;
			m_DefaultLocationImageHeight = m_LocationImage.height;
		}
		m_Background.height = m_DefaultHeight;
		m_LocationImage.height = m_DefaultLocationImageHeight;
	}

	/// <summary>True for the event list's look.</summary>
	public void SetCommonBGMode(bool isEvent)
	{
		m_NormalRoot.SetActive(!isEvent);
		m_EventRoot.SetActive(isEvent);
	}
}
