/// <summary>
/// A middle-sized monster, between the small ones and the bosses for size-based rules.
/// </summary>
public class MiddleMonster : Monster
{
	protected override void Awake()
	{
		base.Awake();
		sizeType = Monster.SizeType.Middle;
	}
}
