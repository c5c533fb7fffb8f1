/*
 * Lets the player pick one of four difficulties, which are shown by enum name. Picking only
 * changes the local value, until the apply button reports it through the callback and destroys the
 * window. Any other button, such as cancel, destroys the window without calling back.
 */
using System;
using UnityEngine;

/// <summary>
/// Picks the handicap of a battle; Apply reports the choice, Cancel keeps the previous one.
/// </summary>
public class UI_HandicapSelectWnd : MonoBehaviour
{
	public enum Difficulty
	{
		None,
		Low,
		Middle,
		High,
	}

	[SerializeField]
	private UILabel m_LabelDifficulty;

	private Difficulty m_Difficulty;
	private Action<Difficulty> m_OnApply;

	public Difficulty Current { get { return m_Difficulty; } }

	public void Init(Difficulty difficulty, Action<Difficulty> onApply)
	{
		m_Difficulty = difficulty;
		m_OnApply = onApply;
		gameObject.SetActive(true);
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		m_LabelDifficulty.text = m_Difficulty.ToString();
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button None": m_Difficulty = Difficulty.None; UpdateLabel(); break;
		case "Button Low": m_Difficulty = Difficulty.Low; UpdateLabel(); break;
		case "Button Middle": m_Difficulty = Difficulty.Middle; UpdateLabel(); break;
		case "Button High": m_Difficulty = Difficulty.High; UpdateLabel(); break;
		case "Button Apply":
			// Clearing the callback before calling it means it runs at most once.
			Action<Difficulty> onApply = m_OnApply;
			m_OnApply = null;
			if (onApply != null) onApply(m_Difficulty);
			Destroy(gameObject);
			break;
		default:
			Destroy(gameObject);
			break;
		}
	}
}
