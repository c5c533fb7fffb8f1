/// <summary>
/// A placeholder behaviour of type Nothing. Every hook does nothing, so it works with a null owner.
/// </summary>
public class MonsterBehaviourNothing : MonsterBehaviour
{
	public MonsterBehaviourNothing(Monster owner)
			: base (owner)
	{}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.Nothing;
	}
	public override void Setup()
	{}
	public override void Update()
	{}
	public override void OnDead()
	{}
	public override void OnDestroy()
	{}
}
