using UnityEngine;

/// <summary>
/// Watches the events of a tournament (a relay tower run against other players' records): it
/// records the clear time of each floor.
/// </summary>
public class TournamentEventObserver : MonoBehaviour
{
	public const string PrefabPath = "InGame/EventObserver/TournamentEventObserver";

	private int m_Floor = -1;
	private float m_FloorStartTime;

	private void Update()
	{
		if (!Singleton<InGameManager>.IsValid())
		{
			return;
		}
		InGameManager igm = Singleton<InGameManager>.I;
		if (igm.TowerAttackFloorLevel == m_Floor)
		{
			return;
		}
		// A new floor: the time the last one took is recorded.
		if (m_Floor >= 0)
		{
			igm.tornamentInfo.currentFloorTime = igm.playingTimer - m_FloorStartTime;
			igm.tornamentInfo.totalTime = igm.playingTimer;
		}
		m_Floor = igm.TowerAttackFloorLevel;
		m_FloorStartTime = igm.playingTimer;
	}
}
