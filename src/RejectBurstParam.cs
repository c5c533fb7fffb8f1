/// <summary>Damage a player's shield has taken, which a burst that rejects the guard turns into power.</summary>
public class RejectBurstParam
{
	public int TotalDamage { get; private set; }

	public void AddDamage(int damage)
	{
		if (damage > 0)
		{
			TotalDamage += damage;
		}
	}

	public void Reset()
	{
		TotalDamage = 0;
	}
}
