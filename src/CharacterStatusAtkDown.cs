/// <summary>
/// Status whose rate is hit.Num0 read as a percent, so 20 gives 0.2.
/// </summary>
public class CharacterStatusAtkDown : CharacterStatus
{
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		Setup(owner, hit, 1175);
		statusId = 41;
	}

	public override float GetRate()
	{
		return (float)hit.Num0 * 0.01f;
	}
}
