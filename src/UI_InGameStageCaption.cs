using System;
using UnityEngine;

/// <summary>
/// The stage caption shown at the top when a stage starts. It stays for ShowTime seconds and then
/// closes itself.
/// </summary>
public class UI_InGameStageCaption : MonoBehaviour
{
	public const float ShowTime = 3.0f;

	[SerializeField]
	private UILabel m_LabelCaption;

	private Action m_OnClose;
	private float m_Timer;

	public void Open(string caption, Action onClose)
	{
		m_LabelCaption.text = caption;
		m_OnClose = onClose;
		m_Timer = ShowTime;
		gameObject.SetActive(true);
	}

	private void Update()
	{
		if (m_Timer <= 0f)
		{
			return;
		}
		m_Timer -= Time.deltaTime;
		if (m_Timer <= 0f && m_OnClose != null)
		{
			Action onClose = m_OnClose;
			m_OnClose = null;
			onClose();
		}
	}
}
