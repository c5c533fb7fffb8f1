/// <summary>
/// HP a player holds above its max HP (an overflow barrier). Damage is taken from it first.
/// </summary>
public class OverFlowHp
{
	// Overflow HP left.
	public float val;

	public bool IsHpOverflow()
	{
		return val > 0f;
	}

	/// <summary>
	/// Takes the damage from the overflow and returns the part the overflow could not take, or 0
	/// when the overflow took all of it. A hit of 300 on 200 overflow returns 100 and leaves 0.
	/// </summary>
	public int OnDamage(int damage)
	{
		if (damage <= 0)
		{
			return damage;
		}
		if (val >= damage)
		{
			val -= damage;
			return 0;
		}
		int rest = damage - (int)val;
		val = 0f;
		return rest;
	}
}
