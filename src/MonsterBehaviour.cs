/// <summary>
/// Abstract base for pluggable monster behaviours. Each one belongs to an owning Monster and
/// reports its BehaviourType. Subclasses override whichever of the empty Setup, Update, OnDead and
/// OnDestroy hooks they need.
/// </summary>
public abstract class MonsterBehaviour
{
	public enum BehaviourType {
		Nothing = 0,
		Partial,
		QTE,
		AtkSpeed,
		MoveSpeed,
		RotateSpeed,
		StageChange,
		Angry,
		Chase,
		PairMonster,
		AvoidInstantDeath,
		Max,
	}

	protected readonly Monster owner;

	public abstract BehaviourType GetBehaviourType();

	public MonsterBehaviour()
	{}

	public MonsterBehaviour(Monster owner)
	{
		this.owner = owner;
	}

	public virtual void Setup()
	{}
	public virtual void Update()
	{}
	public virtual void OnDead()
	{}
	public virtual void OnDestroy()
	{}
}
