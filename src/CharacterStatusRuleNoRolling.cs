using UnityEngine;

/// <summary>
/// Rule: the owner must not roll.
/// </summary>
public class CharacterStatusRuleNoRolling : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleNoRolling; } }

	protected override bool IsWatchedActionNow()
	{
		return owner.IsRolling();
	}
}
