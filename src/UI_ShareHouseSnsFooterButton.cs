using System;
using UnityEngine;

/// <summary>
/// A footer button of the share house SNS screen; a tap asks the screen to show its page.
/// </summary>
public class UI_ShareHouseSnsFooterButton : MonoBehaviour
{
	public enum Type
	{
		Status,
		Status2,
		VisitorList,
	}

	[SerializeField]
	private Type m_Type;
	[SerializeField]
	private UISprite m_SpriteSelected;

	public Action<Type> m_OnClick;

	public Type ButtonType
	{
		get { return m_Type; }
		set { m_Type = value; }
	}

	public void SetSelect(bool isSelected)
	{
		if (m_SpriteSelected != null)
		{
			m_SpriteSelected.gameObject.SetActive(isSelected);
		}
	}

	void OnClick()
	{
		if (m_OnClick != null)
		{
			m_OnClick(m_Type);
		}
	}
}
