using UnityEngine;

/// <summary>
/// Rule: the owner must roll at least once.
/// </summary>
public class CharacterStatusRuleUseRolling : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleUseRolling; } }

	protected override bool IsWatchedActionNow()
	{
		return owner.IsRolling();
	}

	public override bool IsCleared()
	{
		return isDone;
	}
}
