using UnityEngine;

/// <summary>
/// Gamble dungeon rule: the answer chosen for this stage was right, so the stage counts as kept.
/// </summary>
public class CharacterStatusRuleAnswerTrue : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleAnswerTrue; } }

	public override bool IsCleared()
	{
		return true;
	}
}
