/// <summary>
/// A counter action a character plays when hit: while it runs the character cannot die, and hits
/// may be taken during it (isDamageable). Skipping goes to an action of the playing sequence, and
/// the finish goes to its last one.
/// </summary>
public class RevengeAttack
{
	public bool isActive;
	public bool isDamageable;

	private Character owner;

	/// <summary>args[0] (optional): whether hits are taken during the counter.</summary>
	public void Start(Character owner, object[] args)
	{
		this.owner = owner;
		isActive = true;
		isDamageable = args != null && args.Length > 0 && args[0] is bool ? (bool)args[0] : true;
	}

	public void SkipAction(int index)
	{
		CharacterStateAction action = owner != null && owner.StateContext != null ? owner.StateContext.CurrentState as CharacterStateAction : null;
		if (action != null)
		{
			owner.SkipCurrentActionTuck(action, index);
		}
		isActive = false;
		isDamageable = false;
	}

	public void PlayFinishAttack()
	{
		CharacterStateAction action = owner != null && owner.StateContext != null ? owner.StateContext.CurrentState as CharacterStateAction : null;
		SkipAction(action != null ? action.actions.Count - 1 : 0);
	}
}
