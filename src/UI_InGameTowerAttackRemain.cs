using System;
using UnityEngine;

/// <summary>
/// Tower attack header: the time left and the floor reached out of the tower's floors.
/// </summary>
public class UI_InGameTowerAttackRemain : MonoBehaviour
{
	// Where added and subtracted time pop-ups fly to.
	public GameObject objTimerNumsRoot;

	[SerializeField]
	private UILabel m_LabelTime;
	[SerializeField]
	private UILabel m_LabelFloor;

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
	/// A tower without a time limit shows no time.
	/// </summary>
	public void SetTime(float leastTime, float prevTime)
	{
		m_Time = Mathf.Max(0f, leastTime);
		bool hasLimit = !Singleton<InGameManager>.IsValid() || Singleton<InGameManager>.I.HasTowerAttackTimeLimit;
		m_LabelTime.text = hasLimit ? UI_InGameTimeAttackRemainTime.FormatTime(m_Time) : string.Empty;
	}

	public void SetFloor(int floor)
	{
		int total = Singleton<InGameManager>.IsValid() ? Singleton<InGameManager>.I.TowerAttackFloorLevelTotal : 0;
		m_LabelFloor.text = (total > 0) ? string.Format("{0}F / {1}F", floor, total) : string.Format("{0}F", floor);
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
