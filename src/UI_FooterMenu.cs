using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The footer: one main button per category, each with a list of sub-buttons that slides up from it.
/// At most one list is open; pressing its main button again or any sub-button closes it.
/// </summary>
public class UI_FooterMenu : MonoBehaviour
{
	/// <summary>Footer categories; also the index of each category's banner.</summary>
	public enum FooterMainCategory
	{
		QUEST = 0,
		TOWN = 1,
		PARTY = 2,
		PORTAL = 3,
		GACHA = 4,

		MAX = 5,
	}

	/// <summary>Height of one sub-button in the list.</summary>
	public static float m_subButtonSizeY = 90f;
	/// <summary>Time the list takes to slide open.</summary>
	public static float m_subButtonOpenTime = 0.2f;

	/// <summary>The main buttons, in category order.</summary>
	[SerializeField]
	private List<UI_FooterMainButton> m_mainButtons = new List<UI_FooterMainButton>();

	private FooterMainCategory m_currentCategory = FooterMainCategory.MAX;

	/// <summary>A list may open only while none is sliding.</summary>
	public bool IsEnableOpenSubButtonList()
	{
		foreach (UI_FooterMainButton button in m_mainButtons)
		{
			if (button != null && button.IsSubButtonListMoving())
			{
				return false;
			}
		}
		return true;
	}

	public bool IsCurrentSelectCategory(FooterMainCategory category)
	{
		return m_currentCategory == category;
	}

	public void OpenSubButtonList(FooterMainCategory category)
	{
		ResetList();
		UI_FooterMainButton button = GetMainButton(category);
		if (button == null) return;
		m_currentCategory = category;
		button.OpenSubButtonList();
	}

	/// <summary>Closes the open list.</summary>
	public void ResetList()
	{
		UI_FooterMainButton button = GetMainButton(m_currentCategory);
		if (button != null)
		{
			button.CloseSubButtonList();
		}
		m_currentCategory = FooterMainCategory.MAX;
	}

	private UI_FooterMainButton GetMainButton(FooterMainCategory category)
	{
		int index = (int)category;
		return index < m_mainButtons.Count ? m_mainButtons[index] : null;
	}
}
