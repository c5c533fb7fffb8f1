using System;
using UnityEngine;

/// <summary>
/// The countdown bonus popup: how many days remain and what was received today; a tap closes it.
/// </summary>
public class UI_CountdownController : MonoBehaviour
{
	[SerializeField]
	private UILabel m_CountLabel;
	[SerializeField]
	private UILabel m_CommentLabel;

	private Action m_OnComplete;

	public void Open(DailyBonusModel.CountdownBonus bonus, Action onComplete)
	{
		m_OnComplete = onComplete;
		m_CountLabel.text = bonus.count.ToString();
		string comment = bonus.campaignComment;
		foreach (PresentModel.Param present in bonus.getCampaignBonus)
		{
			comment += "\n" + present.name;
		}
		m_CommentLabel.text = comment;
		if (!string.IsNullOrEmpty(bonus.seName))
		{
			Singleton<SoundManager>.I.PlaySplitSE(bonus.seName);
		}
	}

	private void OnClick()
	{
		Action onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete);
	}
}
