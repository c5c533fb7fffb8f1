using System;
using UnityEngine;

/// <summary>
/// Dialog on a result screen showing an ex soul board (fragment) the quest gave, with its rarity.
/// OK closes it.
/// </summary>
public class UI_ResultExSoulBoardDialog : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private UILabel m_LabelRarity;

	private Action m_OnClose;

	public void Open(ExBoardModel.Param exboard, Action onClose)
	{
		m_OnClose = onClose;
		m_LabelName.text = exboard.name;
		m_LabelRarity.text = new string('*', Mathf.Max(exboard.rarity, 0));
		gameObject.SetActive(true);
	}

	private void OnClickOK(GameObject button)
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
