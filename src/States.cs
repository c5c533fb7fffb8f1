/// <summary>
/// State ids shared between callers that only hold an IState. Action is the id that a character's action
/// state returns from GetID.
/// </summary>
public enum States
{
	Action = 100,
}
