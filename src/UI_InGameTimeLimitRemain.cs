using System;
using UnityEngine;

/// <summary>
/// Header of a game with an optional time limit (racing, tower attack): the time left, shown only
/// when the game has a limit, beside what the game counts (laps, floors).
/// </summary>
public abstract class UI_InGameTimeLimitRemain : MonoBehaviour
{
	// Where added and subtracted time pop-ups fly to.
	public GameObject objTimerNumsRoot;

	[SerializeField]
	private UILabel m_LabelTime;

	private float m_Time;
	private Action m_OnClose;

	/// <summary>
	/// Whether the game being played has a time limit; read only while the in-game manager is valid.
	/// </summary>
	protected abstract bool HasTimeLimit { get; }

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
	/// A game without a time limit shows no time.
	/// </summary>
	public void SetTime(float leastTime, float prevTime)
	{
		m_Time = Mathf.Max(0f, leastTime);
		bool hasLimit = !Singleton<InGameManager>.IsValid() || HasTimeLimit;
		m_LabelTime.text = hasLimit ? UI_InGameTimeAttackRemainTime.FormatTime(m_Time) : string.Empty;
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
