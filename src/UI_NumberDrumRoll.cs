using System;
using UnityEngine;

/// <summary>
/// One digit dial: up and down step the value between min and max, wrapping at either end, and
/// every change is reported to the listeners.
/// </summary>
public class UI_NumberDrumRoll : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelValue;

	private int m_Value;
	private int m_Min;
	private int m_Max;
	private int m_Step = 1;
	private int m_UpSign = 1;
	private Action<int> m_OnChange;

	/// <summary>
	/// step is the change of one tap; upSign is the sign of the change of an upward tap (-1 makes
	/// "up" count down, as on a drum that rolls toward the player).
	/// </summary>
	public void Setup(int current, int min, int max, int step, int upSign)
	{
		m_Min = min;
		m_Max = Mathf.Max(min, max);
		m_Step = Mathf.Max(1, step);
		m_UpSign = upSign < 0 ? -1 : 1;
		m_Value = Mathf.Clamp(current, m_Min, m_Max);
		UpdateLabel();
	}

	public void AddListener(Action<int> onChange)
	{
		m_OnChange += onChange;
	}

	public int GetCurrentValue()
	{
		return m_Value;
	}

	/// <summary>
	/// Moves the value by count steps, wrapping around within min..max.
	/// </summary>
	public void Roll(int count)
	{
		int range = m_Max - m_Min + 1;
		int value = (m_Value - m_Min + count * m_Step) % range;
		if (value < 0)
		{
			value += range;
		}
		m_Value = m_Min + value;
		UpdateLabel();
		if (m_OnChange != null)
		{
			m_OnChange(m_Value);
		}
	}

	private void UpdateLabel()
	{
		if (m_LabelValue != null)
		{
			m_LabelValue.text = m_Value.ToString();
		}
	}

	void OnClickUp(GameObject button)
	{
		Roll(m_UpSign);
	}

	void OnClickDown(GameObject button)
	{
		Roll(-m_UpSign);
	}
}
