/// <summary>
/// A status whose strength can be compared: a new hit replaces the current one only when it is at
/// least as strong; a weaker one leaves the status as it is.
/// </summary>
public abstract class ComparableStatus : CharacterStatus
{
	public override void Setup(Character owner, AttackTable.HitData hit, int effectId)
	{
		if (this.hit != null && hit != null && this.owner == owner && !Compare(hit, this.hit))
		{
			return;
		}
		base.Setup(owner, hit, effectId);
	}

	/// <summary>Whether hit_1 is at least as strong as hit_2 (by their first number).</summary>
	protected virtual bool Compare(AttackTable.HitData hit_1, AttackTable.HitData hit_2)
	{
		return hit_1.Num0 >= hit_2.Num0;
	}

	/// <summary>Whether the two hits are equally strong.</summary>
	protected virtual bool Equals(AttackTable.HitData hit_1, AttackTable.HitData hit_2)
	{
		return hit_1.Num0 == hit_2.Num0;
	}
}
