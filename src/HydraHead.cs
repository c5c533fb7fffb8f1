using UnityEngine;

/// <summary>
/// A hydra head a monster plants on the stage: a vine that bites instead, so its reach is shorter
/// (2 rather than 3); it hits the owner's enemies that come near, with the hit the owner gives it,
/// at most once a second each.
/// </summary>
public class HydraHead : AgaveVine
{
	protected override void Awake()
	{
		base.Awake();
		attackRadius = 2f;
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
