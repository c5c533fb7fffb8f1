using System;
using UnityEngine;

/// <summary>
/// Time attack timer at the top of the screen. The time runs in the label as m:ss.cc and turns
/// to the warning colour once fewer than WarningTime seconds are left.
/// </summary>
public class UI_InGameTimeAttackRemainTime : MonoBehaviour
{
	// Where added and subtracted time pop-ups fly to.
	public GameObject objNumsRoot;

	[SerializeField]
	protected UILabel m_LabelTime;

	protected float m_WarningTime = 10f;
	protected float m_Time;
	private Action m_OnClose;

	public static Color NormalColor = Color.white;
	public static Color WarningColor = Color.red;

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
	/// A warning time of 0 never shows the warning colour.
	/// </summary>
	public void SetWarningTime(float time)
	{
		m_WarningTime = time;
	}

	public virtual void SetTime(float leastTime, float prevTime)
	{
		m_Time = Mathf.Max(0f, leastTime);
		m_LabelTime.text = FormatTime(m_Time);
		m_LabelTime.color = (m_Time < m_WarningTime) ? WarningColor : NormalColor;
	}

	/// <summary>
	/// The timer itself is advanced by the caller; these only show the change at once.
	/// </summary>
	public void AddTime(float score)
	{
		SetTime(m_Time + score, m_Time);
	}

	public void SubTime(float score)
	{
		// score is negative for a subtraction.
		SetTime(m_Time + score, m_Time);
	}

	/// <summary>
	/// 83.456 s gives "1:23.45".
	/// </summary>
	public static string FormatTime(float time)
	{
		int csec = (int)(time * 100f);
		return string.Format("{0}:{1:00}.{2:00}", csec / 6000, (csec / 100) % 60, csec % 100);
	}
}
