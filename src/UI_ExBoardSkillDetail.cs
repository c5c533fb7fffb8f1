using System;
using UnityEngine;

/// <summary>
/// The boards a unit has in its slots, one line per slot; a tap closes it.
/// </summary>
public class UI_ExBoardSkillDetail : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelBoards;

	private Action m_OnClose;

	public void Open(UnitExBoardModel exboard, UnitModel.Param unit, Action onClose)
	{
		m_OnClose = onClose;
		m_LabelName.text = unit.Name;
		var boardLines = new System.Text.StringBuilder();
		for (int i = 0; i < UnitExBoardModel.SlotNum; i++)
		{
			ExBoardModel.Param board = exboard.GetExBoard(i);
			boardLines.AppendLine(string.Format("{0}: {1}", i + 1, board != null ? board.name : "-"));
		}
		m_LabelBoards.text = boardLines.ToString();
	}

	void OnButton(GameObject buttonObj)
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
