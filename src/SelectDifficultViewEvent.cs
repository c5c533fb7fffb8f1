/// <summary>
/// The player picked a difficulty; -1 goes back to the difficulty choice.
/// </summary>
public class SelectDifficultViewEvent : ViewEventBase
{
	public int Difficulty { get; private set; }

	public SelectDifficultViewEvent(int difficulty)
	{
		Difficulty = difficulty;
	}
}
