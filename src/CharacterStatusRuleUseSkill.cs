using UnityEngine;

/// <summary>
/// Rule: the owner must use an action skill at least once.
/// </summary>
public class CharacterStatusRuleUseSkill : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleUseSkill; } }

	public override void OnActionSkillStart()
	{
		isDone = true;
	}

	public override void OnActionSkillStart(int actionSkillId)
	{
		isDone = true;
	}

	public override bool IsCleared()
	{
		return isDone;
	}
}
