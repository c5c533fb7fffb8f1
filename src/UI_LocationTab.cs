using System;
using UnityEngine;

/// <summary>
/// Base of the location switchers of a location group (tab strip, select dialog, selector): holds
/// the current location and the callback told when the player picks another one.
/// </summary>
public class UI_LocationTab : MonoBehaviour
{
	protected int m_CurrentLocationId;
	protected Action<int> m_OnChange;

	public int CurrentLocationId
	{
		get { return m_CurrentLocationId; }
	}

	public virtual void Setup(int currentLocationId, QuestListModel.LocationGroupInfo groupInfo, Action<int> onChange)
	{
		m_CurrentLocationId = currentLocationId;
		m_OnChange = onChange;
	}
}
