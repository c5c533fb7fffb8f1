using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest group switcher of an event location: one button per open group, the selected one
/// marked, and a new mark while a newly opened group has not been seen.
/// </summary>
public class UI_AreaEventGroup : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> m_GroupButtons = new List<GameObject>();
	[SerializeField]
	private GameObject m_NewIcon;
	[SerializeField]
	private UILabel m_GroupLabel;

	private int m_Selected;
	private Action<int> m_OnSelect;

	public int Selected
	{
		get { return m_Selected; }
	}

	public void Open(int openCount, int selectedIndex, bool isExistNewQuest, Action<int> onSelect)
	{
		m_OnSelect = onSelect;
		for (int i = 0; i < m_GroupButtons.Count; i++)
		{
			m_GroupButtons[i].SetActive(i < openCount);
		}
		m_NewIcon.SetActive(isExistNewQuest);
		Select(selectedIndex);
	}

	private void Select(int index)
	{
		m_Selected = index;
		m_GroupLabel.text = (index + 1).ToString();
	}

	private void OnButton(GameObject buttonObj)
	{
		int index = m_GroupButtons.IndexOf(buttonObj);
		if (index < 0 || index == m_Selected)
		{
			return;
		}
		m_NewIcon.SetActive(false);
		Select(index);
		Util.SafeInvoke(m_OnSelect, index);
	}
}
