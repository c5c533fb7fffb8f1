using UnityEngine;

/// <summary>
/// Rule: the party must change the operated character at least once.
/// </summary>
public class CharacterStatusRuleUseChange : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleUseChange; } }

	public override void OnCompleteCharaChangeApper()
	{
		isDone = true;
	}

	public override bool IsCleared()
	{
		return isDone;
	}
}
