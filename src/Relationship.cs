/// <summary>
/// How two stage objects stand to each other; Character.IsMatchedRerationShip compares against it.
/// </summary>
public class Relationship
{
	public enum Type
	{
		Friend,
		Enemy,
	}
}
