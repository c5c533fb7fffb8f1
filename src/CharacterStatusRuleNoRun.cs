using UnityEngine;

/// <summary>
/// Rule: the owner must not run.
/// </summary>
public class CharacterStatusRuleNoRun : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleNoRun; } }

	protected override bool IsWatchedActionNow()
	{
		return IsOwnerInState(Character.StateID.Move);
	}
}
