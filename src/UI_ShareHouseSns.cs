using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Share house SNS screen: a footer of page buttons and the page shown above it. Opening a page
/// destroys the previous one; close leaves the screen through the caller's callback.
/// </summary>
public class UI_ShareHouseSns : MonoBehaviour
{
	[SerializeField]
	protected Transform m_UIRoot;
	[SerializeField]
	protected Transform m_Footer;
	[SerializeField]
	protected List<UI_ShareHouseSnsFooterButton> m_FooterButtons = new List<UI_ShareHouseSnsFooterButton>();

	protected UI_ShareHouseSnsViewBase m_CurrentUIComponent;

	private Action m_OnClose;
	private UI_ShareHouseSnsFooterButton.Type m_CurrentType;
	private bool m_IsOpening;

	public UI_ShareHouseSnsFooterButton.Type CurrentType { get { return m_CurrentType; } }
	public UI_ShareHouseSnsViewBase CurrentUI { get { return m_CurrentUIComponent; } }

	public void Open(Action onClose, UI_ShareHouseSnsFooterButton.Type type = UI_ShareHouseSnsFooterButton.Type.Status2)
	{
		m_OnClose = onClose;
		foreach (var button in m_FooterButtons)
		{
			button.m_OnClick = ChangePage;
		}
		ShowPage(type);
	}

	private void ChangePage(UI_ShareHouseSnsFooterButton.Type type)
	{
		if (m_IsOpening || type == m_CurrentType && m_CurrentUIComponent != null)
		{
			return;
		}
		if (m_CurrentUIComponent != null && !m_CurrentUIComponent.CanClose())
		{
			return;
		}
		ShowPage(type);
	}

	private void ShowPage(UI_ShareHouseSnsFooterButton.Type type)
	{
		if (m_CurrentUIComponent != null)
		{
			Destroy(m_CurrentUIComponent.gameObject);
			m_CurrentUIComponent = null;
		}
		m_CurrentType = type;
		foreach (var button in m_FooterButtons)
		{
			button.SetSelect(button.ButtonType == type);
		}
		m_IsOpening = true;
		OpenUI(type, () => m_IsOpening = false);
	}

	/// <summary>
	/// Builds the page of the given type under m_UIRoot and reports when it has loaded. The base
	/// screen has no pages of its own; the share house versions add theirs.
	/// </summary>
	protected virtual void OpenUI(UI_ShareHouseSnsFooterButton.Type type, Action onOpenComplete)
	{
		Debug.Log("UI_ShareHouseSns: no page for " + type);
		Util.SafeInvoke(onOpenComplete);
	}

	/// <summary>
	/// Moves the footer, for pages that slide it out of the way.
	/// </summary>
	protected void OnMoveFooter(Vector3 offset)
	{
		if (m_Footer != null)
		{
			m_Footer.localPosition = offset;
		}
	}

	/// <summary>
	/// Close request from a page or from the close button.
	/// </summary>
	protected void OnClose()
	{
		if (m_CurrentUIComponent != null && !m_CurrentUIComponent.CanClose())
		{
			return;
		}
		Action onClose = m_OnClose;
		m_OnClose = null;
		Util.SafeInvoke(onClose);
	}

	void OnButtonClose(GameObject buttonObj)
	{
		OnClose();
	}
}
