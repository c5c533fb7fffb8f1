using UnityEngine;

/// <summary>
/// A quest HUD counter (gold, soul, items picked up): the shown number counts up to the value it is
/// given, quicker the further it is behind.
/// </summary>
public class UI_ItemIcon : MonoBehaviour
{
	/// <summary>Time the count takes to catch up.</summary>
	private const float COUNT_TIME = 0.5f;

	[SerializeField]
	private UILabel m_Label;

	private int m_Value = -1;
	private int m_EndValue;
	private float m_Count;

	public void SetEndValue(int value)
	{
		m_EndValue = value;
	}

	void Update()
	{
		if (m_Value == m_EndValue) return;
		float step = Mathf.Max(1f, Mathf.Abs(m_EndValue - m_Count) * Time.deltaTime / COUNT_TIME);
		m_Count = Mathf.MoveTowards(m_Count, m_EndValue, step);
		m_Value = Mathf.RoundToInt(m_Count);
		m_Label.text = m_Value.ToString();
	}
}
