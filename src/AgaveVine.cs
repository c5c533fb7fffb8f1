using UnityEngine;

/// <summary>
/// A vine a monster plants on the stage: it lashes the owner's enemies that come near, with the
/// hit the owner gives it, at most once a second each.
/// </summary>
public class AgaveVine : PlacementObject
{
	public Character Owner;
	public AttackTable.HitData HitData;
	public float attackRadius = 3f;
	public float attackInterval = 1f;

	private float attackTimer;

	protected override void Update()
	{
		base.Update();
		attackTimer -= Time.deltaTime;
		if (attackTimer > 0f || Owner == null || HitData == null)
		{
			return;
		}
		attackTimer = attackInterval;
		PlacedAttack.HitNear(Owner, this, HitData, attackRadius);
	}
}
