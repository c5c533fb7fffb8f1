using System.Collections.Generic;

/// <summary>What a player's passive skills do when its attacks hit: buffs, heals and damage raises by hit count.</summary>
public class AttackHitParam
{
	private readonly List<PassiveSkill.BuffParamInfo> buffInfos = new List<PassiveSkill.BuffParamInfo>();
	private readonly List<PassiveSkillBuffParam> buffs = new List<PassiveSkillBuffParam>();
	private readonly List<PassiveSkill.AttackHitHeal> heals = new List<PassiveSkill.AttackHitHeal>();
	private readonly List<PassiveSkill.AttackHitUp> hitUps = new List<PassiveSkill.AttackHitUp>();
	private int hitCount;

	public void AddAttakHitBuff(PassiveSkill.BuffParamInfo info, PassiveSkillBuffParam buff)
	{
		buffInfos.Add(info);
		buffs.Add(buff);
	}

	public void AddAttackHitHeal(PassiveSkill.AttackHitHeal heal)
	{
		if (heal != null)
		{
			heals.Add(heal);
		}
	}

	public void AddAttackHitUpParam(PassiveSkill.AttackHitUp up)
	{
		if (up != null)
		{
			hitUps.Add(up);
		}
	}

	/// <summary>An attack of the player hit for damage: buffs go on, heals come by their rate.</summary>
	public void OnAttackHit(Player player, int damage)
	{
		hitCount++;
		foreach (PassiveSkillBuffParam buff in buffs)
		{
			if (buff != null)
			{
				buff.OnBuffDuplicateStart();
			}
		}
		foreach (PassiveSkill.AttackHitHeal heal in heals)
		{
			if (UnityEngine.Random.value < heal.rate)
			{
				player.Heal(new HealData(Util.Ftoi(damage * heal.healRate), true, player));
			}
		}
	}

	/// <summary>The damage raise from the hits so far.</summary>
	public float GetDamageUpRate()
	{
		float rate = 0f;
		foreach (PassiveSkill.AttackHitUp up in hitUps)
		{
			if (up.hitCount > 0)
			{
				rate += UnityEngine.Mathf.Min(up.maxRate, up.damageUpRate * (hitCount / up.hitCount));
			}
		}
		return rate;
	}
}
