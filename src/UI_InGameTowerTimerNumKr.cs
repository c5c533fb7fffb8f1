using UnityEngine;

/// <summary>
/// Play time of the ranking tower shown on a relay member's panel: the time run since Setup.
/// </summary>
public class UI_InGameTowerTimerNumKr : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelTime;

	private float m_StartTime;

	public void Setup()
	{
		m_StartTime = Singleton<InGameManager>.I.playingTimer;
		m_LabelTime.text = UI_InGameTimeAttackRemainTime.FormatTime(0f);
	}

	private void Update()
	{
		if (!Singleton<InGameManager>.IsValid())
		{
			return;
		}
		m_LabelTime.text = UI_InGameTimeAttackRemainTime.FormatTime(Singleton<InGameManager>.I.playingTimer - m_StartTime);
	}
}
