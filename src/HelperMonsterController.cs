using UnityEngine;

/// <summary>
/// The helper monster of a monster-helper quest. It waits hidden until it is summoned beside a
/// character, then follows whoever the user operates. It goes back when its owner falls, and
/// can be sent back and summoned again.
/// </summary>
public class HelperMonsterController
{
	// How far behind its owner the monster appears.
	public const float AppearDistance = 1.5f;

	private Character m_Monster;
	private Character m_Owner;
	private bool m_IsEnableSummon = true;

	private bool IsSummoned { get; set; }

	public void Setup(Character monster, HelperMonsterInfo info)
	{
		m_Monster = monster;
		IsSummoned = false;
	}

	public void Summon(Character owner)
	{
		if (m_Monster == null || owner == null || !m_IsEnableSummon || m_Monster.IsDead())
		{
			return;
		}
		m_Owner = owner;
		m_Monster.SummonsOwner = owner;
		m_Monster.gameObject.SetActive(true);
		IsSummoned = true;
		ResetHelperMonsterPosition();
	}

	/// <summary>
	/// Switches summoning on or off; switching it off sends a summoned monster back.
	/// </summary>
	public void ChangeSummonMonsterEnable()
	{
		m_IsEnableSummon = !m_IsEnableSummon;
		if (!m_IsEnableSummon)
		{
			ResetHelperMonster();
		}
	}

	/// <summary>
	/// The summoned monster follows the character the user now operates.
	/// </summary>
	public void OnChangeCurrentOperatedPlayer(Player player)
	{
		if (!IsSummoned || player == null)
		{
			return;
		}
		m_Owner = player;
		m_Monster.SummonsOwner = player;
	}

	public void ResetHelperMonster()
	{
		if (m_Monster != null)
		{
			m_Monster.gameObject.SetActive(false);
		}
		IsSummoned = false;
	}

	public void ResetHelperMonsterPosition()
	{
		if (!IsSummoned || m_Owner == null)
		{
			return;
		}
		Transform owner = m_Owner.transform;
		m_Monster.transform.position = owner.position - owner.forward * AppearDistance;
		m_Monster.transform.rotation = owner.rotation;
	}

	public void Update()
	{
		if (!IsSummoned)
		{
			return;
		}
		// A monster that fell, or whose owner fell or left the field, goes back.
		if (m_Monster == null || m_Monster.IsDead() || m_Owner == null || m_Owner.IsDead() || !m_Owner.gameObject.activeInHierarchy)
		{
			ResetHelperMonster();
		}
	}
}
