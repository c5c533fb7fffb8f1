/*
 * Shows a building's name and a live countdown of its construction while open, and reports true
 * through a one-shot callback when any button is pressed. Update refreshes the time every frame
 * until OnButton clears the target.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows a building's name, level and the rest of its construction time; closing it reports true.
/// </summary>
public class BuildingInfoMenu : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_TimeLabel;

	private Building m_Target;
	private Action<bool> m_OnComplete;

	public void Open(Building target, Action<bool> onComplete)
	{
		m_Target = target;
		m_OnComplete = onComplete;
		m_NameLabel.text = target.GetLevelLabelName();
		gameObject.SetActive(true);
		UpdateTime();
	}

	private void Update()
	{
		if (m_Target != null)
		{
			UpdateTime();
		}
	}

	private void UpdateTime()
	{
		// A building whose isStartup is false shows an empty time.
		m_TimeLabel.text = m_Target.isStartup ? TownManager.GetRemainingTimeString(m_Target.GetConstructionRemainingTime()) : string.Empty;
	}

	private void OnButton(GameObject buttonObj)
	{
		// Clearing the target first makes Update stop refreshing the label.
		m_Target = null;
		gameObject.SetActive(false);
		Action<bool> onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete, true);
	}
}
