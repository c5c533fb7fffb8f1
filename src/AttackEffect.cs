/// <summary>An effect a status gives a player's attacks (ignoring attacks ...); it moves on to the next player on a change.</summary>
public class AttackEffect
{
	public bool IsEnabled;
	public Refer.Status StatusId { get; private set; }
	public Player Owner { get; private set; }

	public AttackEffect(Player owner, Refer.Status statusId)
	{
		Owner = owner;
		StatusId = statusId;
		IsEnabled = owner.GetStatus(statusId) != null;
	}

	/// <summary>Hands the effect on to the player coming in; it stays on only while enabled.</summary>
	public void ChangeCharacter(Player next)
	{
		if (next == null || next == Owner)
		{
			return;
		}
		AttackEffect nextEffect = next.GetAttackEffect(StatusId);
		nextEffect.IsEnabled = IsEnabled;
		IsEnabled = false;
	}
}
