/*
 * Collects the leader skills in force in a battle and answers each stat question by summing one
 * field over them. The three Setup methods all feed one list through Add, which drops null, so the
 * order of setup changes only list order, not any sum. The stat getters hand Sum a selector, and
 * Sum keeps only the skills that pass IsTarget. GoldUpRate and SoulUpRate add every skill with no
 * filter. Party target raises are read apart, in GetTargetEventTypeParamUp.
 */
using System.Collections.Generic;

/// <summary>
/// The leader skills in force in a battle: the own leader's, the friend's, and the party skills
/// of a member. Each raise adds up over the skills that target the player's weapon and tribe.
/// </summary>
public class InGameLeaderSkill
{
	private readonly List<LeaderSkill> skills = new List<LeaderSkill>();

	/// <summary>Extra share of the town's bonuses.</summary>
	public float BuildingEffectUpRate;

	/// <summary>Statuses (AbnormalState numbers, 10000 for faint) the party is kept from.</summary>
	public List<int> blockTargetBadStatus;

	public void SetupMyLeaderSkill(LeaderSkill skill)
	{
		Add(skill);
	}

	public void SetupFriendLeaderSkill(LeaderSkill skill)
	{
		Add(skill);
	}

	public void SetupPartySkill(LeaderSkill skill)
	{
		Add(skill);
	}

	/// <summary>
	/// A null skill is skipped, so callers may pass a slot that has no skill.
	/// </summary>
	private void Add(LeaderSkill skill)
	{
		if (skill != null)
		{
			skills.Add(skill);
		}
	}

	public float GoldUpRate
	{
		get { float v = 0f; foreach (LeaderSkill s in skills) v += s.data.goldUpRate; return v; }
	}

	public float SoulUpRate
	{
		get { float v = 0f; foreach (LeaderSkill s in skills) v += s.data.soulUpRate; return v; }
	}

	/// <summary>
	/// A negative target weapon or tribe matches anything. For example, targetWeaponType -1 and
	/// targetTribeType 3 match tribes {1, 3}, but with null tribes the same skill fails.
	/// </summary>
	private static bool IsTarget(LeaderSkill skill, Refer.WeaponType weaponType, int[] tribes)
	{
		if (skill.data.targetWeaponType >= 0 && skill.data.targetWeaponType != (int)weaponType)
		{
			return false;
		}
		if (skill.data.targetTribeType >= 0)
		{
			if (tribes == null || System.Array.IndexOf(tribes, skill.data.targetTribeType) < 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The sum starts at 0, so an empty list, or one where no skill is a target, yields 0 rather
	/// than a neutral 1.
	/// </summary>
	private float Sum(Refer.WeaponType weaponType, int[] tribes, System.Func<LeaderSkill.Data, float> pick)
	{
		float v = 0f;
		foreach (LeaderSkill s in skills)
		{
			if (IsTarget(s, weaponType, tribes))
			{
				v += pick(s.data);
			}
		}
		return v;
	}

	public float GetHpUpRate(Refer.WeaponType weaponType, CardModel.Param card)
	{
		return Sum(weaponType, card != null ? card.TribeTypes : null, d => d.hpUpRate);
	}

	public int GetHpUpValue(Refer.WeaponType weaponType, CardModel.Param card)
	{
		// The float sum is truncated toward zero, so values of 2.5 and 3.0 give 5.
		return (int)Sum(weaponType, card != null ? card.TribeTypes : null, d => d.hpUpValue);
	}

	public float GetSpUpRate(Refer.WeaponType weaponType, int[] tribes)
	{
		return Sum(weaponType, tribes, d => d.spUpRate);
	}

	public float GetAtkUpRate(Refer.WeaponType weaponType, int[] tribes)
	{
		return Sum(weaponType, tribes, d => d.atkUpRate);
	}

	public float GetDefUpRate(Refer.WeaponType weaponType, int[] tribes)
	{
		return Sum(weaponType, tribes, d => d.defUpRate);
	}

	public float GetSpRate(Refer.WeaponType weaponType, int[] tribes) { return Sum(weaponType, tribes, d => d.spRate); }
	public float GetHitUpRate(Refer.WeaponType weaponType, int[] tribes) { return Sum(weaponType, tribes, d => d.hitUpRate); }
	/// <summary>
	/// Passing null for tribes leaves out every skill that targets a tribe.
	/// </summary>
	public float GetAgiUpRate(Refer.WeaponType weaponType) { return Sum(weaponType, null, d => d.agiUpRate); }
	public float GetAttackSpeedUpRate(Refer.WeaponType weaponType, int[] tribes) { return Sum(weaponType, tribes, d => d.attackSpeedUpRate); }
	public float GetSpeedUpRate(Refer.WeaponType weaponType, int[] tribes) { return Sum(weaponType, tribes, d => d.speedUpRate); }
	public float GetActionSkillUpRate(Refer.WeaponType weaponType, int[] tribes) { return Sum(weaponType, tribes, d => d.actionSkillUpRate); }
	public float GetBadStatusAddUpRate(Refer.WeaponType weaponType, int[] tribes) { return Sum(weaponType, tribes, d => d.badStatusAddUpRate); }
	/// <summary>
	/// The weapon type and tribes come from the player, so the player, its EquipWeapon and its
	/// unit's Card must be set.
	/// </summary>
	public float GetReduceChargeTimeRate(Player player) { return Sum(player.EquipWeapon.type, player.unit.Card.TribeTypes, d => d.reduceChargeTimeRate); }
	public float GetChargeDamageUpRate(Player player) { return Sum(player.EquipWeapon.type, player.unit.Card.TribeTypes, d => d.chargeDamageUpRate); }

	/// <summary>
	/// A party skill's raise for the category: its value in percent once the party has at least
	/// border members of its target (weapon, tribe, event or element; All counts everyone).
	/// </summary>
	public float GetTargetEventTypeParamUp(Refer.LeaderSkillCategory category, Refer.WeaponType weaponType, int[] tribes, int eventType)
	{
		float v = 0f;
		foreach (LeaderSkill s in skills)
		{
			LeaderSkill.PartyTargetEffectUp up = s.partyTargetEffectUp;
			bool isTarget;
			// Any category other than the four handled counts as no target.
			switch (up.type)
			{
			case LeaderSkill.TargetTypeCategory.WeaponType: isTarget = up.targetType == (int)weaponType; break;
			case LeaderSkill.TargetTypeCategory.TribeType: isTarget = tribes != null && System.Array.IndexOf(tribes, up.targetType) >= 0; break;
			case LeaderSkill.TargetTypeCategory.EventType: isTarget = up.targetType == eventType; break;
			case LeaderSkill.TargetTypeCategory.All: isTarget = true; break;
			default: isTarget = false; break;
			}
			if (isTarget)
			{
				// Values are percents; two matching skills of 15 and 5 give 0.2.
				v += up.value * 0.01f;
			}
		}
		return v;
	}
}
