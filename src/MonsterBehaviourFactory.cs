/*
 * Turns a BehaviourType into a new behaviour bound to the given monster. Each listed type gets a
 * fresh object on every call. Nothing, Max and any other value return one shared
 * MonsterBehaviourNothing whose owner is null.
 */
using UnityEngine;

public static class MonsterBehaviourFactory {
	/// <summary>
	/// Every caller gets this same instance. Its overrides are all empty, so they never use the
	/// null owner.
	/// </summary>
	private static MonsterBehaviour nothing = new MonsterBehaviourNothing(null);
	
	public static MonsterBehaviour Create(MonsterBehaviour.BehaviourType type, Monster owner)
	{
		switch(type) {
		case MonsterBehaviour.BehaviourType.Partial:
			return new MonsterBehaviourPartial(owner);
		case MonsterBehaviour.BehaviourType.QTE:
			return new MonsterBehaviourQTE(owner);
		case MonsterBehaviour.BehaviourType.AtkSpeed:
			return new MonsterBehaviourAtkSpeed(owner);
		case MonsterBehaviour.BehaviourType.MoveSpeed:
			return new MonsterBehaviourMoveSpeed(owner);
		case MonsterBehaviour.BehaviourType.RotateSpeed:
			return new MonsterBehaviourRotateSpeed(owner);
		case MonsterBehaviour.BehaviourType.StageChange:
			return new MonsterBehaviourStageChange(owner);
		case MonsterBehaviour.BehaviourType.Angry:
			return new MonsterBehaviourAngry(owner);
		case MonsterBehaviour.BehaviourType.Chase:
			return new MonsterBehaviourChase(owner);
		case MonsterBehaviour.BehaviourType.PairMonster:
			return new MonsterBehaviourPairMonster(owner);
		case MonsterBehaviour.BehaviourType.AvoidInstantDeath:
			return new MonsterBehaviourAvoidInstantDeath(owner);
		default:
			break;
		}
		return nothing;
	}
}
