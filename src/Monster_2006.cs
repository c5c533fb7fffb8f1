using UnityEngine;

/// <summary>
/// Boss 2006, which calls in other monsters; they appear at the point FindTransformPopEnemy gives.
/// </summary>
public class Monster_2006 : BossMonster
{
	/// <summary>
	/// Where called monsters appear: the boss's "Enemy_spawn_pos" point, or the boss itself.
	/// </summary>
	protected virtual Transform FindTransformPopEnemy()
	{
		Transform point = StageObject.FindTransformInChildren(myTransform, "Enemy_spawn_pos");
		return point != null ? point : myTransform;
	}
}
