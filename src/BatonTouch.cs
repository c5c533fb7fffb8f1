/// <summary>
/// Baton touch: a skill that hands over to the next character. The condition type of a skill's
/// baton touch is kept as an int in the action skill table, so the user control types are int
/// constants.
/// </summary>
public class BatonTouch
{
	public static class UserControlType
	{
		// The skill has no baton touch; the user keeps control as usual.
		public const int Disable = 0;
		// The user hands over by touching the next character.
		public const int Touch = 1;
		// The hand over starts on its own once the condition is met.
		public const int Auto = 2;
	}
}
