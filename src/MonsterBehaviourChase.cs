/// <summary>
/// Its only effect is making the owner untargetable when Setup runs.
/// </summary>
public class MonsterBehaviourChase : MonsterBehaviour
{
	public MonsterBehaviourChase(Monster owner)
			: base(owner)
	{
	}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.Chase;
	}

	public override void Setup()
	{
		owner.IsTargetable = false;
	}
}
