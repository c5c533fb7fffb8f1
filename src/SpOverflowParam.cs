/// <summary>SP a player may hold beyond its max, and the damage raise while it does.</summary>
public class SpOverflowParam
{
	public float MaxRate { get; private set; }
	public float DamageUpRate { get; private set; }

	public void AddParam(PassiveSkill.SpOverflow data)
	{
		if (data == null)
		{
			return;
		}
		MaxRate += data.maxRate;
		DamageUpRate += data.damageUpRate;
	}
}
