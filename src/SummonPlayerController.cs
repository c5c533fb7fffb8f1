using UnityEngine;

/// <summary>
/// Sits on a party member the leader summoned with a skill. The summon fights for summonTime
/// seconds, or until it or the leader falls, and then returns.
/// </summary>
public class SummonPlayerController : MonoBehaviour
{
	private Player m_Leader;
	private Player m_Player;
	private float m_RestTime;
	private bool m_IsReturning;

	public void Setup(Player leader, float summonTime)
	{
		m_Leader = leader;
		m_Player = GetComponent<Player>();
		m_RestTime = summonTime;
		m_IsReturning = false;
	}

	private void Update()
	{
		if (m_IsReturning || m_Player == null || !Singleton<InGameManager>.IsValid())
		{
			return;
		}
		m_RestTime -= Singleton<TimeManager>.I.DeltaTime3D;
		bool isLeaderDown = m_Leader == null || m_Leader.IsDead();
		if (m_RestTime <= 0f || isLeaderDown || m_Player.IsDead())
		{
			m_IsReturning = true;
			Singleton<InGameManager>.I.ReturnSummonPlayer(m_Player);
		}
	}
}
