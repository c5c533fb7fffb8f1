using UnityEngine;

/// <summary>
/// Rule: the party must not change the operated character.
/// </summary>
public class CharacterStatusRuleNoChange : CharacterStatusRule
{
	protected override Refer.Status RuleStatus { get { return Refer.Status.RuleNoChange; } }

	public override void OnCompleteCharaChangeApper()
	{
		isDone = true;
	}
}
