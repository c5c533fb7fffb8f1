/// <summary>
/// A switch placed on the stage. Its colour tells which doors and switches belong together.
/// </summary>
public class SwitchBase : StageObject
{
	public enum ColorType
	{
		None = 0,
		Red,
		Blue,
		Yellow,
		Green
	}

	public ColorType colorType;
}
