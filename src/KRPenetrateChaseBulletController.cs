/*
 * Passes through Stage and StageObject colliders and stops only on Monster or breakable-object
 * hits that are not filtered out.
 */
using UnityEngine;

public class KRPenetrateChaseBulletController : ChaseBulletController
{
	protected void Start()
	{
		base.Start();
	}

	protected void Update()
	{
		base.Update();
	}

	protected override void OnHitStage(Collider collider)
	{
		int layer = collider.gameObject.layer;
		if (layer == LayerMask.NameToLayer("Stage") || layer == LayerMask.NameToLayer("StageObject"))
		{
			// Stage geometry is ignored, so the bullet keeps flying through it.
			return;
		}
		else if(layer == LayerMask.NameToLayer("Monster") || layer == LayerMask.NameToLayer("BreakableStageObject"))
		{
			if (IsInvalidPlayerActionCollisionStageObjects(collider))
			{
				return;
			}

			this.isBurstedMove = false;

			this.rigidbody.velocity = Vector3.zero;
			this.speed = 0.0f;

			this.OnHit(collider);
		}
	}
}
