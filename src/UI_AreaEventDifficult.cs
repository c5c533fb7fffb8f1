using System;
using UnityEngine;

/// <summary>
/// The difficulty tabs (normal, hard, nightmare) of an event location's quest list. Locked tabs
/// cannot be chosen; choosing another tab tells the listener the location and the new difficulty.
/// </summary>
public class UI_AreaEventDifficult : MonoBehaviour
{
	public enum Difficulty
	{
		Normal,
		Hard,
		Nightmare,
	}

	[SerializeField]
	private UISprite[] m_Tabs = new UISprite[0];
	[SerializeField]
	private GameObject[] m_LockIcons = new GameObject[0];

	private int m_LocationId;
	private Action<int, Difficulty> m_OnChange;
	private bool[] m_Locks = new bool[0];
	private Difficulty m_Current;

	public Difficulty Current
	{
		get { return m_Current; }
	}

	public static Difficulty ConvertDifficulty(AreaModel.Param.Difficulty difficulty)
	{
		if (difficulty == AreaModel.Param.Difficulty.Hard)
		{
			return Difficulty.Hard;
		}
		if (difficulty == AreaModel.Param.Difficulty.Normal)
		{
			return Difficulty.Normal;
		}
		return Difficulty.Nightmare;
	}

	public void AddListenr(int locationId, Action<int, Difficulty> onChange)
	{
		m_LocationId = locationId;
		m_OnChange = onChange;
	}

	/// <summary>
	/// locks holds one flag per shown tab in order; a locked current difficulty falls back to
	/// normal.
	/// </summary>
	public void Setup(Difficulty difficulty, bool[] locks)
	{
		m_Locks = locks;
		for (int i = 0; i < m_LockIcons.Length; i++)
		{
			m_LockIcons[i].SetActive(i < locks.Length && locks[i]);
		}
		if (IsLocked(difficulty))
		{
			difficulty = Difficulty.Normal;
		}
		ShowSelected(difficulty);
	}

	public void ChangeDifficulty(Difficulty difficulty)
	{
		if (IsLocked(difficulty) || difficulty == m_Current)
		{
			return;
		}
		ShowSelected(difficulty);
		Util.SafeInvoke(m_OnChange, m_LocationId, difficulty);
	}

	private bool IsLocked(Difficulty difficulty)
	{
		int index = (int)difficulty;
		return index >= m_Locks.Length || m_Locks[index];
	}

	private void ShowSelected(Difficulty difficulty)
	{
		m_Current = difficulty;
		for (int i = 0; i < m_Tabs.Length; i++)
		{
			m_Tabs[i].spriteName = (i == (int)difficulty) ? "tab_on" : "tab_off";
		}
	}

	private void OnButton(GameObject buttonObj)
	{
		for (int i = 0; i < m_Tabs.Length; i++)
		{
			if (m_Tabs[i].gameObject == buttonObj)
			{
				ChangeDifficulty((Difficulty)i);
				return;
			}
		}
	}
}
