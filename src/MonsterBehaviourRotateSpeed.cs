/*
 * Saves the owner's rotate speed at Setup as the default and lets callers override it.
 */
using UnityEngine;

public class MonsterBehaviourRotateSpeed : MonsterBehaviour
{
	private float defaultRotateSpeed;

	public float DefaultRotateSpeed {
		get { return defaultRotateSpeed; }
	}

	public MonsterBehaviourRotateSpeed(Monster owner)
			: base(owner)
	{}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.RotateSpeed;
	}

	public override void Setup()
	{
		defaultRotateSpeed = owner.RotateSpeed;
    }

	public void SetupRotateSpeed(float speed)
	{
		// A negative speed restores the saved default. For example, -1 gives the default and 0
		// gives 0.
		owner.RotateSpeed = (speed >= 0f) ? speed : defaultRotateSpeed;
	}
}
