using UnityEngine;

/// <summary>
/// スキル封印: while it lasts the owner cannot use action skills (Character.IsSkillBanned).
/// </summary>
public class CharacterStatusSkillBan : CharacterStatus
{
	const int SKILL_BAN_EFFECT_ID = 3461;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, SKILL_BAN_EFFECT_ID);
		statusId = (int)Refer.Status.SkillBan;
	}

	protected override float GetEffectTime()
	{
		return GetEffectTime(false);
	}
}
