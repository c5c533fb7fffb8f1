/// <summary>
/// Mark shown over a character while a just-touch (a timed tap) is possible. It follows the
/// character on screen and removes itself after ShowTime seconds or when the character is gone.
/// </summary>
public class JustTouchIcon : FollowingMarkIcon
{
	public const float ShowTime = 0.8f;
	public const float Height = 1.5f;

	protected override float ShowSeconds { get { return ShowTime; } }

	protected override float HeightOverParent { get { return Height; } }
}
