using UnityEngine;

/// <summary>
/// Base of the stage rules (no skill, must roll, quiz answers, ...). A rule lasts until the stage
/// removes it; it only records whether the owner kept it, and the stage asks for that through
/// OnTimeupStatus when the rule time is over.
/// </summary>
public class CharacterStatusRule : CharacterStatus
{
	/// <summary>
	/// Every status that is a rule; the stage walks these to set, pass on and remove rules.
	/// </summary>
	public static readonly Refer.Status[] ruleStatuses = new Refer.Status[]
	{
		Refer.Status.RuleNoSkill,
		Refer.Status.RuleNoRolling,
		Refer.Status.RuleNoRun,
		Refer.Status.RuleNoChange,
		Refer.Status.RuleUseSkill,
		Refer.Status.RuleUseRolling,
		Refer.Status.RuleUseChange,
		Refer.Status.RuleUseRun,
		Refer.Status.RuleAnswerTrue,
		Refer.Status.RuleAnswerFalse,
	};

	/// <summary>
	/// Whether this client judges the rule (the host or an offline game).
	/// </summary>
	protected bool isHost;

	/// <summary>
	/// Set once the owner did what the rule watches for.
	/// </summary>
	protected bool isDone;

	protected virtual Refer.Status RuleStatus { get { return Refer.Status.None; } }

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		SetupRule(owner, hit, true);
	}

	public void SetupRule(Character owner, AttackTable.HitData hit, bool hostFlag)
	{
		isHost = hostFlag;
		isDone = false;
		Setup(owner, hit, -1);
		statusId = (int)RuleStatus;
	}

	/// <summary>
	/// A "no ..." rule is kept while the action never happened, a "use ..." rule once it did.
	/// </summary>
	public virtual bool IsCleared()
	{
		return !isDone;
	}

	protected override void UpdateTimer()
	{
		// The stage ends rules, not their own timer.
	}

	protected override void OnAlwaysEffect()
	{
		if (!isDone && IsWatchedActionNow())
		{
			isDone = true;
		}
	}

	/// <summary>
	/// Whether the owner is doing the watched action in this frame.
	/// </summary>
	protected virtual bool IsWatchedActionNow()
	{
		return false;
	}

	/// <summary>
	/// Reports whether the rule was kept; the stage ends the rule itself afterwards.
	/// </summary>
	public override bool OnTimeupStatus()
	{
		return IsCleared();
	}

	public override bool IsRule()
	{
		return true;
	}

	public override bool IsBad()
	{
		return false;
	}

	public override bool IsCancel()
	{
		return false;
	}

	protected bool IsOwnerInState(Character.StateID state)
	{
		return owner != null && owner.StateContext.CurrentState != null && owner.StateContext.CurrentState.GetID() == (int)state;
	}

	protected override CharacterStatus SetupReserveStatus(Character character)
	{
		CharacterStatusRule rule = character.GetStatus(RuleStatus) as CharacterStatusRule;
		if (rule == null)
		{
			rule = character.gameObject.AddComponent(GetType()) as CharacterStatusRule;
		}
		rule.SetupRule(character, hit, isHost);
		return rule;
	}
}
