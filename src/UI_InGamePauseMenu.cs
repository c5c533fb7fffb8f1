using System;
using UnityEngine;

/// <summary>
/// Pause menu of a battle: close (resume), option, retire and, in its retry form, retry. Each
/// button reports which it was through onComplete; the in-game UI decides what happens.
/// </summary>
public class UI_InGamePauseMenu : MonoBehaviour
{
	public enum PushedButton
	{
		Close,
		Option,
		Retire,
		Retry
	}

	// The battle UI's panel, dimmed while the menu is open.
	public UIPanel panel;

	public Action<PushedButton> onComplete;

	[SerializeField]
	private GameObject m_ButtonRetire;

	private UI_Option m_Option;
	private bool m_IsHost;
	private float m_PanelAlpha = 1f;

	/// <summary>
	/// In co-op the battle goes on behind the menu. A co-op guest cannot retire the quest for the
	/// room, so only the host (or a solo player) gets the retire button.
	/// </summary>
	public void Setup(bool isHost)
	{
		m_IsHost = isHost;
		bool isCoop = Singleton<CoopManager>.IsValid() && Singleton<CoopManager>.I.IsCoop;
		m_ButtonRetire.SetActive(!isCoop || m_IsHost);
	}

	private void Start()
	{
		if (panel != null)
		{
			m_PanelAlpha = panel.alpha;
			panel.alpha = m_PanelAlpha * 0.5f;
		}
	}

	public void Close(Action onClosed)
	{
		if (panel != null)
		{
			panel.alpha = m_PanelAlpha;
		}
		if (m_Option != null)
		{
			Destroy(m_Option.gameObject);
			m_Option = null;
		}
		gameObject.SetActive(false);
		if (onClosed != null)
		{
			onClosed();
		}
	}

	public void OpenOption()
	{
		if (m_Option != null)
		{
			return;
		}
		GameObject optionObject = Instantiate(Resources.Load("UI/Prefabs/UI_Option")) as GameObject;
		optionObject.transform.parent = transform;
		optionObject.transform.localPosition = Vector3.zero;
		optionObject.transform.localScale = Vector3.one;
		m_Option = optionObject.GetComponent<UI_Option>();
		m_Option.Open(true, () =>
		{
			Destroy(m_Option.gameObject);
			m_Option = null;
		});
	}

	private void Push(PushedButton button)
	{
		// While the option screen is open the menu's own buttons do nothing.
		if (m_Option != null || onComplete == null)
		{
			return;
		}
		onComplete(button);
	}

	private void OnClickClose(GameObject button)
	{
		Push(PushedButton.Close);
	}

	private void OnClickOption(GameObject button)
	{
		Push(PushedButton.Option);
	}

	private void OnClickRetire(GameObject button)
	{
		Push(PushedButton.Retire);
	}

	private void OnClickRetry(GameObject button)
	{
		Push(PushedButton.Retry);
	}
}
