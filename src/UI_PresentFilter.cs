using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Filter dialog of the present box: which present types to hide, and the sort order. The
/// choices are edited on a copy; OK keeps them and reports whether they changed, Cancel drops them.
/// Filter toggle buttons under FilterButtons are named after their type ("Button Gold").
/// </summary>
public class UI_PresentFilter : MonoBehaviour
{
	private static readonly Dictionary<string, PresentModel.Param.TypeIndex> FILTER_TYPES = new Dictionary<string, PresentModel.Param.TypeIndex>
	{
		{ "Button Chara", PresentModel.Param.TypeIndex.Card },
		{ "Button Gold", PresentModel.Param.TypeIndex.Money },
		{ "Button Juel", PresentModel.Param.TypeIndex.Crystal },
		{ "Button Weapon", PresentModel.Param.TypeIndex.Weapon },
		{ "Button Building", PresentModel.Param.TypeIndex.Building },
		{ "Button Soul", PresentModel.Param.TypeIndex.Soul },
		{ "Button Accessory", PresentModel.Param.TypeIndex.Accessory },
		{ "Button ExBord", PresentModel.Param.TypeIndex.ExBoard },
		{ "Button Stamp", PresentModel.Param.TypeIndex.Stamp },
		{ "Button AdvancedJobItem", PresentModel.Param.TypeIndex.AdvancedJobItem },
	};

	[SerializeField]
	private UI_PresentSortButton[] m_SortButtons;

	private List<PresentModel.Param.TypeIndex> m_HideFilters = new List<PresentModel.Param.TypeIndex>();
	private PresentModel.Param.SortOrder m_SortOrder = PresentModel.Param.SortOrder.Desc;
	private List<PresentModel.Param.TypeIndex> m_EditFilters = new List<PresentModel.Param.TypeIndex>();
	private PresentModel.Param.SortOrder m_EditSortOrder;
	private Action<bool> m_OnClose;

	public void SetHideFilterAndSortOrder(PresentModel.Param.TypeIndex[] hideFilters, PresentModel.Param.SortOrder sortOrder)
	{
		m_HideFilters = hideFilters != null ? hideFilters.Distinct().ToList() : new List<PresentModel.Param.TypeIndex>();
		m_SortOrder = sortOrder;
	}

	public PresentModel.Param.TypeIndex[] CurrentHideFilters()
	{
		return m_HideFilters.ToArray();
	}

	public PresentModel.Param.SortOrder CurrentSortOrder()
	{
		return m_SortOrder;
	}

	public void Open(Action<bool> onClose)
	{
		m_OnClose = onClose;
		m_EditFilters = new List<PresentModel.Param.TypeIndex>(m_HideFilters);
		m_EditSortOrder = m_SortOrder;
		gameObject.SetActive(true);
		UpdateView();
	}

	public bool IsHidden(PresentModel.Param.TypeIndex type)
	{
		return m_EditFilters.Contains(type);
	}

	private void UpdateView()
	{
		foreach (var button in m_SortButtons)
		{
			button.SetSelect(button.SortOrder == m_EditSortOrder);
		}
	}

	/// <summary>
	/// Toggles hiding of the type named by the button.
	/// </summary>
	void OnButtonFilter(GameObject buttonObj)
	{
		PresentModel.Param.TypeIndex type;
		if (!FILTER_TYPES.TryGetValue(buttonObj.name, out type))
		{
			return;
		}
		if (!m_EditFilters.Remove(type))
		{
			m_EditFilters.Add(type);
		}
		UpdateView();
	}

	/// <summary>
	/// Picks the order of the sort button the pressed button belongs to.
	/// </summary>
	void OnButtonSortOrder(GameObject buttonObj)
	{
		var sortButton = buttonObj.GetComponentInParent<UI_PresentSortButton>();
		if (sortButton == null)
		{
			return;
		}
		m_EditSortOrder = sortButton.SortOrder;
		UpdateView();
	}

	void OnButtonOK(GameObject buttonObj)
	{
		bool isChange = m_EditSortOrder != m_SortOrder
			|| m_EditFilters.Count != m_HideFilters.Count
			|| m_EditFilters.Except(m_HideFilters).Any();
		m_HideFilters = m_EditFilters;
		m_SortOrder = m_EditSortOrder;
		Close(isChange);
	}

	void OnButtonCancel(GameObject buttonObj)
	{
		Close(false);
	}

	private void Close(bool isChange)
	{
		gameObject.SetActive(false);
		Action<bool> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(isChange);
		}
	}
}
