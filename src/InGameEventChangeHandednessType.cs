/// <summary>
/// In-game event sent when the player switches the side the friend icons are shown on.
/// </summary>
public class InGameEventChangeHandednessType
{
	public bool IsLeft { get; private set; }

	public InGameEventChangeHandednessType(bool isLeft)
	{
		IsLeft = isLeft;
	}
}
