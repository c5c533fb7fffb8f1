using UnityEngine;

/// <summary>
/// Picks a number between a minimum and a maximum with an up and a down button (each wraps round at the
/// ends), showing it in its label, where the form reads it.
/// </summary>
public class UI_NumSelector : MonoBehaviour
{
	[SerializeField] private UILabel m_Label;
	[SerializeField] private int m_Min = 1;
	[SerializeField] private int m_Max = 12;
	[SerializeField] private int m_Value = 1;

	void Start()
	{
		m_Value = Mathf.Clamp(m_Value, m_Min, m_Max);
		m_Label.text = m_Value.ToString();
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
			case "Button Up":
				m_Value = m_Value >= m_Max ? m_Min : m_Value + 1;
				break;
			case "Button Down":
				m_Value = m_Value <= m_Min ? m_Max : m_Value - 1;
				break;
			default:
				return;
		}
		m_Label.text = m_Value.ToString();
	}
}
