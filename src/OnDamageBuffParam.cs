/// <summary>The stacking buffs a player's passive skills give each time it takes damage.</summary>
public class OnDamageBuffParam : OnActionSkillBuffParam
{
	public void AddBuffParam(OnDamageBuffUnit unit)
	{
		base.AddBuffParam(unit);
	}
}
