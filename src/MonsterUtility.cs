/// <summary>Facts about monster models.</summary>
public static class MonsterUtility
{
	/// <summary>The size of a monster model: its id's ten millions (0 small, 1 middle, 2 large).</summary>
	public static Monster.SizeType GetSizeType(int modelId)
	{
		return (Monster.SizeType)(modelId / 10000000);
	}
}
