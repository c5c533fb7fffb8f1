using UnityEngine;

/// <summary>
/// Rule: the owner must run at least once.
/// </summary>
public class CharacterStatusRuleUseRun : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleUseRun; } }

	protected override bool IsWatchedActionNow()
	{
		return IsOwnerInState(Character.StateID.Move);
	}

	public override bool IsCleared()
	{
		return isDone;
	}
}
