using System;
using UnityEngine;

/// <summary>
/// Sort settings of the board list: the key and the order. OK reports both to the list.
/// Key buttons are named after the key ("Sort Rare"), order buttons "Order ASC" / "Order DESC".
/// </summary>
public class UI_ExBoardSortList : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelSortType;
	[SerializeField]
	private UILabel m_LabelSortOrder;

	private ConfigModel.Param.SortTypeExBoard m_SortType;
	private ConfigModel.Param.SortOrder m_SortOrder;
	private Action<ConfigModel.Param.SortTypeExBoard, ConfigModel.Param.SortOrder> m_OnClose;

	public void Open(ConfigModel.Param.SortTypeExBoard sortType, ConfigModel.Param.SortOrder sortOrder, Action<ConfigModel.Param.SortTypeExBoard, ConfigModel.Param.SortOrder> onClose)
	{
		m_SortType = sortType;
		m_SortOrder = sortOrder;
		m_OnClose = onClose;
		UpdateView();
	}

	private void UpdateView()
	{
		m_LabelSortType.text = UI_ExBoard.SortTypeToMessage(m_SortType);
		m_LabelSortOrder.text = m_SortOrder.ToString();
	}

	void OnButton(GameObject buttonObj)
	{
		string name = buttonObj.name;
		if (name.StartsWith("Sort "))
		{
			ConfigModel.Param.SortTypeExBoard type;
			if (Enum.TryParse(name.Substring("Sort ".Length), out type))
			{
				m_SortType = type;
				UpdateView();
			}
			return;
		}
		if (name.StartsWith("Order "))
		{
			ConfigModel.Param.SortOrder order;
			if (Enum.TryParse(name.Substring("Order ".Length), out order))
			{
				m_SortOrder = order;
				UpdateView();
			}
			return;
		}
		var onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(m_SortType, m_SortOrder);
		}
	}
}
