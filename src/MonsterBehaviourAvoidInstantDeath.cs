/// <summary>
/// Keeps an HP change from taking HP below TargetHp and notifies the owner when it steps in. For
/// example, Hp 100, TargetHp 1 and num −150 return −99.
/// </summary>
public class MonsterBehaviourAvoidInstantDeath : MonsterBehaviour
{
	public int TargetHp { get; set;}
	public MonsterBehaviourAvoidInstantDeath(Monster owner)
			: base(owner)
	{}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.AvoidInstantDeath;
	}

	public int AvoidInstantDeath(int num)
	{
		// 瀕死に補正
		if(owner.Hp + num <= TargetHp) {
			num = TargetHp - owner.Hp;
			owner.OnAvoidInstantDeath();
        }
		return num;
    }
}
