using System;
using UnityEngine;

/// <summary>
/// Detail of one board slot of the unit: the board set there, with buttons to change it, learn its
/// skills or take it off. An empty slot offers only the change.
/// </summary>
public class UI_UnitEnhanceExBoardDetail : MonoBehaviour
{
	public enum ResultType
	{
		ChangeBoard,
		ExBoardSkill,
		RemoveBoard,
	}

	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private GameObject m_ButtonSkill;
	[SerializeField]
	private GameObject m_ButtonRemove;

	public UIPanel panel;
	public Action<ResultType> m_OnClick;

	private ExBoardModel.Param m_ExBoard;

	public ExBoardModel.Param ExBoard { get { return m_ExBoard; } }

	public void Setup(UnitModel.Param unit, UI_UnitEnhanceTree parent, int slot)
	{
		m_ExBoard = unit.ExBoard.GetExBoard(slot);
		bool hasBoard = m_ExBoard != null;
		m_LabelName.text = hasBoard ? m_ExBoard.name : "-";
		m_ButtonSkill.SetActive(hasBoard);
		m_ButtonRemove.SetActive(hasBoard);
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close(Action onComplete, bool forceClose = false)
	{
		gameObject.SetActive(false);
		Util.SafeInvoke(onComplete);
	}

	void OnButton(GameObject buttonObj)
	{
		if (m_OnClick == null)
		{
			return;
		}
		switch (buttonObj.name)
		{
		case "Button Change": m_OnClick(ResultType.ChangeBoard); break;
		case "Button Skill": m_OnClick(ResultType.ExBoardSkill); break;
		case "Button Remove": m_OnClick(ResultType.RemoveBoard); break;
		}
	}
}
