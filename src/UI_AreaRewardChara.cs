using System;
using UnityEngine;

/// <summary>
/// Shows the character a talk rewards (name and message); a tap closes it.
/// </summary>
public class UI_AreaRewardChara : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_MessageLabel;

	private Action m_OnClose;

	public UnitModel.Param Unit { get; private set; }

	public void Open(UnitModel.Param unit, string message, Action onClose)
	{
		Unit = unit;
		m_OnClose = onClose;
		m_NameLabel.text = unit.Card.name;
		m_MessageLabel.text = message;
	}

	private void OnClick()
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		Util.SafeInvoke(onClose);
	}
}
