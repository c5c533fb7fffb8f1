using System;
using UnityEngine;

/// <summary>
/// Shows the login events of the day's bonus one after another (message, with their sounds), then
/// reports the end.
/// </summary>
public class UI_LoginEvent : MonoBehaviour
{
	[SerializeField]
	private UILabel m_MessageLabel;

	private DailyBonusModel.Param m_Bonus;
	private int m_Index;
	private Action m_OnComplete;

	public void Open(DailyBonusModel.Param bonus, Action onComplete)
	{
		m_Bonus = bonus;
		m_OnComplete = onComplete;
		m_Index = -1;
		ShowNext();
	}

	private void ShowNext()
	{
		m_Index++;
		if (m_Bonus == null || m_Index >= m_Bonus.loginEvents.Count)
		{
			Util.SafeInvoke(m_OnComplete);
			return;
		}
		DailyBonusModel.LoginEvent ev = m_Bonus.loginEvents[m_Index];
		m_MessageLabel.text = ev.message;
		if (!string.IsNullOrEmpty(ev.seName))
		{
			foreach (string se in ev.seName.Split('|'))
			{
				Singleton<SoundManager>.I.PlaySplitSE(se);
			}
		}
	}

	private void OnClick()
	{
		ShowNext();
	}
}
