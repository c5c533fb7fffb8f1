using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The area around a character inside which it notices others.</summary>
public class SensorArea : MonoBehaviour
{
	public float radius = 10f;

	/// <summary>The character this area belongs to, found on the parent objects.</summary>
	public Character Owner
	{
		get
		{
			if (m_owner == null)
			{
				m_owner = GetComponentInParent<Character>();
			}
			return m_owner;
		}
		set { m_owner = value; }
	}
	private Character m_owner;

	public bool IsInside(StageObject target)
	{
		if (target == null)
		{
			return false;
		}
		Vector3 diff = target.myTransform.position - transform.position;
		diff.y = 0f;
		return diff.magnitude <= radius + target.GetRadius();
	}

	/// <summary>Lets through the living characters of another team than the owner's.</summary>
	public bool FilterOtherTeamId(Character chara)
	{
		if (chara == null || chara.IsDead())
		{
			return false;
		}
		Character owner = Owner;
		if (owner == null)
		{
			return true;
		}
		return chara != owner && chara.TeamID != owner.TeamID;
	}

	/// <summary>Lets through every living character other than the owner.</summary>
	public bool FilterAll(Character chara)
	{
		return chara != null && !chara.IsDead() && chara != Owner;
	}

	/// <summary>The active characters on the stage that are inside the area and pass the filter.</summary>
	public List<Character> GetCharactersInside(Func<Character, bool> filter = null)
	{
		List<Character> result = new List<Character>();
		if (CharacterManager.I == null)
		{
			return result;
		}
		foreach (Character chara in CharacterManager.I.GetValidCharas())
		{
			if (filter != null && !filter(chara))
			{
				continue;
			}
			if (IsInside(chara))
			{
				result.Add(chara);
			}
		}
		return result;
	}
}
