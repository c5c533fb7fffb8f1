/*
 * Ignores hits on Stage and StageObject layers and passes all other hits, including null, to the
 * base handling.
 */
using UnityEngine;

public class KRPenetrateMagicBulletController : BulletController
{
	protected override void OnHit(Collider colliHitOther)
	{
		if (colliHitOther != null)
		{
			int layer = colliHitOther.gameObject.layer;
			if (layer == LayerMask.NameToLayer("Stage") || layer == LayerMask.NameToLayer("StageObject"))
			{
				return;
			}
		}
		base.OnHit(colliHitOther);
	}
}
