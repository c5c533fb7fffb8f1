using UnityEngine;

/// <summary>
/// A hydra head a monster plants on the stage: it bites the owner's enemies that come near, with
/// the hit the owner gives it, at most once a second each.
/// </summary>
public class HydraHead : PlacementObject
{
	public Character Owner;
	public AttackTable.HitData HitData;
	public float attackRadius = 2f;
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

/// <summary>What planted objects (a hydra head, a vine) do to hit: each enemy of the owner near them takes the hit.</summary>
public static class PlacedAttack
{
	public static void HitNear(Character owner, StageObject from, AttackTable.HitData hit, float radius)
	{
		foreach (Character chara in Singleton<CharacterManager>.I.GetValidCharas())
		{
			if (!owner.IsMatchedRerationShip(chara, Relationship.Type.Enemy))
			{
				continue;
			}
			Vector3 diff = chara.myTransform.position - from.myTransform.position;
			diff.y = 0f;
			if (diff.magnitude > radius + chara.GetRadius())
			{
				continue;
			}
			AttackCollision ac = AttackCollision.CreateAttackBoxCollision(owner, from.gameObject, hit, Vector3.zero, Vector3.zero, string.Empty, 0.1f);
			if (ac != null)
			{
				chara.BeHurt(chara.GetWeakPointTransform(owner).gameObject, ac);
			}
		}
	}
}
