using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets a finished top-level city building join an association with another one: the candidates
/// are the other finished city buildings; choosing one reports it, closing reports null.
/// </summary>
public class BuildingComposeMenu : MonoBehaviour
{
	[SerializeField]
	private UILabel m_CandidateLabel;

	private readonly List<Building> m_Candidates = new List<Building>();
	private int m_Index;
	private Action<Building> m_OnComplete;

	public void Open(Building target, Action<Building> onComplete)
	{
		m_OnComplete = onComplete;
		m_Candidates.Clear();
		foreach (Building building in Singleton<TownManager>.I.Buildings)
		{
			if (building != target && building.IsComposeEnable())
			{
				m_Candidates.Add(building);
			}
		}
		m_Index = 0;
		gameObject.SetActive(true);
		ShowCandidate();
	}

	private void ShowCandidate()
	{
		m_CandidateLabel.text = m_Candidates.Count > 0 ? m_Candidates[m_Index].GetLevelLabelName() : string.Empty;
	}

	private void Finish(Building result)
	{
		gameObject.SetActive(false);
		Action<Building> onComplete = m_OnComplete;
		m_OnComplete = null;
		Util.SafeInvoke(onComplete, result);
	}

	private void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "BtnNext":
			if (m_Candidates.Count > 0)
			{
				m_Index = (m_Index + 1) % m_Candidates.Count;
				ShowCandidate();
			}
			break;
		case "BtnYes":
			Finish(m_Candidates.Count > 0 ? m_Candidates[m_Index] : null);
			break;
		default:
			Finish(null);
			break;
		}
	}
}
