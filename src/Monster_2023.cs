/// <summary>
/// Boss 2023. When its HP falls to LAST_SKILL_HP_RATE it goes for its last skill, after which it no
/// longer turns angry.
/// </summary>
public class Monster_2023 : BossMonster
{
	protected const float LAST_SKILL_HP_RATE = 0.1f;

	protected bool isLastSkill;

	public override int Damage(DamageData damage)
	{
		int result = base.Damage(damage);
		if (!isLastSkill && HpRate <= LAST_SKILL_HP_RATE)
		{
			isLastSkill = true;
		}
		return result;
	}
}
