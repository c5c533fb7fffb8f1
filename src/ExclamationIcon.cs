/// <summary>
/// "!" mark over an enemy that has just noticed the party. It follows the enemy on screen and
/// removes itself after ShowTime seconds or when the enemy is gone.
/// </summary>
public class ExclamationIcon : FollowingMarkIcon
{
	public const float ShowTime = 1.0f;
	public const float Height = 2.0f;

	protected override float ShowSeconds { get { return ShowTime; } }

	protected override float HeightOverParent { get { return Height; } }
}
