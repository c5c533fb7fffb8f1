using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the campaign login bonuses one page each (campaign period); the last tap closes it.
/// </summary>
public class UI_CampaignLoginBonusController : MonoBehaviour
{
	[SerializeField]
	private UILabel m_PeriodLabel;

	private List<DailyBonusModel.CampaignLoginBonus> m_Bonuses;
	private int m_Index;
	private Action m_OnComplete;

	public void Open(List<DailyBonusModel.CampaignLoginBonus> bonuses, Action onComplete)
	{
		m_Bonuses = bonuses;
		m_OnComplete = onComplete;
		m_Index = 0;
		Show();
	}

	private void Show()
	{
		m_PeriodLabel.text = m_Bonuses[m_Index].campaignPeriod;
	}

	private void OnClick()
	{
		m_Index++;
		if (m_Index < m_Bonuses.Count)
		{
			Show();
			return;
		}
		Action onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete);
	}
}
