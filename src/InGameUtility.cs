/// <summary>
/// What a skill id is. Skill ids carry their kind in the millions: 1,000,000s are normal
/// attacks, 2,000,000s special attacks, 3,000,000s action skills, 4,000,000s adventure skills.
/// Within a normal or special attack the hundreds of thousands give the special action type.
/// </summary>
public static class InGameUtility
{
	public const int NORMAL_ATTACK_BASE = 1000000;
	public const int SPECIAL_ATTACK_BASE = 2000000;
	public const int ACTION_SKILL_BASE = 3000000;
	public const int ADVENTURE_SKILL_BASE = 4000000;
	public const int SKILL_KIND_RANGE = 1000000;

	private static bool InRange(int skillId, int baseId)
	{
		return skillId >= baseId && skillId < baseId + SKILL_KIND_RANGE;
	}

	public static bool IsNormalAttack(int skillId)
	{
		return InRange(skillId, NORMAL_ATTACK_BASE);
	}

	public static bool IsSpecialAttack(int skillId)
	{
		return InRange(skillId, SPECIAL_ATTACK_BASE);
	}

	public static bool IsActionSkill(int skillId)
	{
		return InRange(skillId, ACTION_SKILL_BASE);
	}

	public static bool IsAdventureSkill(int skillId)
	{
		return InRange(skillId, ADVENTURE_SKILL_BASE);
	}

	/// <summary>An action skill that hands over to the next party member.</summary>
	public static bool IsBatonTouchSkill(int skillId)
	{
		ActionSkillTable.Data data;
		return IsActionSkill(skillId) && ActionSkillTable.Datas.TryGetValue(skillId, out data) && data.batonTouchConditionType != 0;
	}

	/// <summary>The special action type of a normal or special attack: its hundreds of thousands digit pair.</summary>
	public static int GetCharacterSpecialActionType(int skillId)
	{
		if (!IsNormalAttack(skillId) && !IsSpecialAttack(skillId))
		{
			return 0;
		}
		return skillId % SKILL_KIND_RANGE / 10000;
	}

	/// <summary>The weapon class of a weapon id (the ten thousands).</summary>
	public static int GetWeaponType(int weaponId)
	{
		return weaponId / 10000;
	}

	/// <summary>Whether an enemy counts towards the stage's defeated enemies (not a gimmick nor a helper).</summary>
	public static bool IsValidAddDestroyedEnemy(QuestGenerateModel.Stage.Enemy enemy)
	{
		return enemy != null && enemy.excludeType == 0;
	}
}
