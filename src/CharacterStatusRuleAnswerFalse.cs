using UnityEngine;

/// <summary>
/// Gamble dungeon rule: the answer chosen for this stage was wrong, so the stage counts as failed.
/// </summary>
public class CharacterStatusRuleAnswerFalse : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleAnswerFalse; } }

	public override bool IsCleared()
	{
		return false;
	}
}
