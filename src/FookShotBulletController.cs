using UnityEngine;

/// <summary>
/// フックショット: a hook that flies out and, when it catches a wall or a target, pulls the
/// shooter to it (CharacterStateFookShotMove). The move state removes the hook when it is done.
/// </summary>
public class FookShotBulletController : BulletController
{
	protected override void OnHit(Collider colliHitOther)
	{
		// The hook stays where it caught; the shooter is pulled toward it.
		isBurstedMove = false;
		speed = 0f;
		SetVelocity(Vector3.zero);
	}

	/// <summary>
	/// Removes the hook after the delay given.
	/// </summary>
	public void RemoveBullet(float delay)
	{
		if (shooter != null && shooter.bullets != null)
		{
			shooter.bullets.Remove(gameObject);
		}
		Destroy(gameObject, delay);
	}
}
