/*
 * Moves a bullet outward until it passes defaultDistance horizontally from where Start recorded
 * it, then pins it at that radius and stops it; hitting the Stage layer also stops it, and OnHit
 * only zeroes speed and velocity instead of ending the bullet.
 */
using UnityEngine;

public class HoveringBulletController : BulletController 
{
	public float defaultDistance = 4.0f;
	public Vector3 startPosition = Vector3.zero;

	protected void Start()
	{
		startPosition = this.transform.position;

		this.attackCollision.isBurstCenterAttacker = false;
		SetupPuppetColor("_TintColor", new Color(0.5f,0.5f,0.5f,0.25f));
	}

	protected override void Update()
	{
		if (this.speed > 0.0f)
		{
			// 移動
			base.Update();

			Vector3 distance = this.transform.position - this.startPosition;
			distance.y = 0;
			// 指定の射程を超えたらストップ
			if (distance.magnitude > this.defaultDistance)
			{
				// Clamps back onto the circle, e.g. with a distance of 4.0 and a horizontal offset
				// of 5 it is moved to exactly 4 along the same direction, keeping the start
				// height.
				this.transform.position = this.startPosition + distance.normalized * this.defaultDistance;
				this.OnHit( null );
			}

		}
	}

	protected override bool IsValidCollision(Collider collider)
	{
		int layer = collider.gameObject.layer;
		if (layer == LayerMask.NameToLayer("Stage"))
		{
			return true;
		}
		return false;
	}

	protected override void OnHit(Collider colliHitOther)
	{
		this.speed = 0.0f;
		this.rigidbody.velocity = Vector3.zero;
	}
}
