using UnityEngine;

/// <summary>
/// A quest's difficulty as a row of stars and a "★N" label.
/// </summary>
public class UI_DifficultInfo : MonoBehaviour
{
	[SerializeField] private GameObject[] m_Stars = new GameObject[0];
	[SerializeField] private UILabel m_Label;

	public void SetDifficulty(int difficulty)
	{
		for (int i = 0; i < m_Stars.Length; ++i)
		{
			m_Stars[i].SetActive(i < difficulty);
		}
		m_Label.text = "★" + difficulty;
	}
}
