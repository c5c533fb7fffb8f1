using UnityEngine;

/// <summary>
/// Rule: the owner must not use an action skill.
/// </summary>
public class CharacterStatusRuleNoSkill : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleNoSkill; } }

	public override void OnActionSkillStart()
	{
		isDone = true;
	}

	public override void OnActionSkillStart(int actionSkillId)
	{
		isDone = true;
	}
}
