using System;
using UnityEngine;

/// <summary>
/// Racing header: the time left and the lap being run out of the race's laps.
/// </summary>
public class UI_InGameRacingRemain : MonoBehaviour
{
	// Where added and subtracted time pop-ups fly to.
	public GameObject objTimerNumsRoot;

	[SerializeField]
	private UILabel m_LabelTime;
	[SerializeField]
	private UILabel m_LabelLap;

	private float m_Time;
	private Action m_OnClose;

	public void Open(Action onClose)
	{
		m_OnClose = onClose;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		if (m_OnClose != null)
		{
			m_OnClose();
		}
	}

	/// <summary>
	/// A race without a time limit shows no time.
	/// </summary>
	public void SetTime(float leastTime, float prevTime)
	{
		m_Time = Mathf.Max(0f, leastTime);
		bool hasLimit = !Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.HasRacingTimeLimit;
		m_LabelTime.text = hasLimit ? UI_InGameTimeAttackRemainTime.FormatTime(m_Time) : string.Empty;
	}

	/// <summary>
	/// The lap shown never passes the last lap.
	/// </summary>
	public void SetLap(int lap)
	{
		int total = Singleton<InGameManager>.IsValid() ? Singleton<InGameManager>.I.RacingLapTotal : 0;
		if (total > 0)
		{
			m_LabelLap.text = string.Format("LAP {0}/{1}", Mathf.Min(lap, total), total);
		}
		else
		{
			m_LabelLap.text = string.Format("LAP {0}", lap);
		}
	}

	public void AddTime(float score)
	{
		SetTime(m_Time + score, m_Time);
	}

	public void SubTime(float score)
	{
		SetTime(m_Time + score, m_Time);
	}
}
