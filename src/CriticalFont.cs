using UnityEngine;

/// <summary>
/// "CRITICAL" pop-up over a hit: it pops in, rises a little and fades, then goes back to the pool.
/// </summary>
public class CriticalFont : RisingFont
{
	public const float ShowTime = 0.6f;
	public const float RiseHeight = 20f;

	protected override float ShowSeconds { get { return ShowTime; } }

	protected override float RiseDistance { get { return RiseHeight; } }

	/// <summary>
	/// position is in the 2D UI world.
	/// </summary>
	public void Play(Vector3 position)
	{
		Play(position, "CRITICAL");
	}
}
