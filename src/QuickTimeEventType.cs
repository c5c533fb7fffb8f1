/// <summary>
/// Commands of a quick time event (the command resource's type).
/// </summary>
public enum QuickTimeEventType
{
	None = 0,
	Tap = 1,
	Left = 2,
	Right = 3,
	Up = 4,
	Down = 5,
	/// <summary>Tap as often as the command asks within its time.</summary>
	RapidTap = 6,
	/// <summary>Pick the right answer of a quiz.</summary>
	SelectionQuiz = 7,
}
