/// <summary>
/// A small monster: it is knocked about by hits and counts as small for size-based rules.
/// </summary>
public class LowMonster : Monster
{
	protected override void Awake()
	{
		base.Awake();
		sizeType = Monster.SizeType.Small;
	}
}
