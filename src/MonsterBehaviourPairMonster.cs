/// <summary>
/// Links the owner to a partner monster. Setup asks the owner to set its pair. SetPairMonster
/// stores the partner and subscribes to its OnDestroyed event so the reference is cleared when the
/// partner goes away. When the owner dies, the partner receives OnDeadPairMonster. When the owner
/// is destroyed, the partner receives OnDestroyPairMonster and the subscription is removed.
/// </summary>
public class MonsterBehaviourPairMonster : MonsterBehaviour
{
	private Monster m_PairMonster;
	public Monster PairMonster {get{ return m_PairMonster;}}
	public bool IsMainPairMonster {get; set;}

	public MonsterBehaviourPairMonster(Monster owner)
			: base(owner)
	{
	}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.PairMonster;
	}

	public override void Setup()
	{
		owner.SetPairMonster();
	}

	public void SetPairMonster(Monster monster)
	{
		m_PairMonster = monster;
		if(m_PairMonster != null) {
			m_PairMonster.OnDestroyed += OnDestroyedPairMonster;
		}
	}

	public override void OnDead()
	{
		if(m_PairMonster != null) {
			m_PairMonster.OnMessageTrriger("OnDeadPairMonster");
		}
	}

	public override void OnDestroy()
	{
		if(m_PairMonster != null) {
			m_PairMonster.OnMessageTrriger("OnDestroyPairMonster");
			m_PairMonster.OnDestroyed -= OnDestroyedPairMonster;
		}
	}
	private void OnDestroyedPairMonster()
	{
		m_PairMonster = null;
	}
}
