/// <summary>
/// Holds the owner's movement speed rate, set to 1 by Setup. Each SetSpeedRate saves the previous
/// rate first, and the timed one also starts a 3D delta time countdown that restores it at zero.
/// Only one previous rate is kept. For example, going 1→2 and then 2→3 resets to 2.
/// </summary>
public class MonsterBehaviourMoveSpeed : MonsterBehaviour
{
	private float speedRate;
	private float beforeSpeedRate;
	private float timer;

	public MonsterBehaviourMoveSpeed(Monster owner)
			: base(owner)
	{}

	public float GetSpeedRate()
	{
		return speedRate;
	}

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.MoveSpeed;
	}

	public override void Setup()
	{
		speedRate = 1f;
	}

	public override void Update()
	{
		if (0f < timer) {
			timer -= Singleton<TimeManager>.I.DeltaTime3D;
			if (timer <= 0f) {
                ResetSpeedRate();
			}
		}
	}

	public void SetSpeedRate(float rate, float time)
	{
		beforeSpeedRate = speedRate;
		speedRate = rate;
		timer = time;
	}
	public void SetSpeedRate(float rate)
	{
		beforeSpeedRate = speedRate;
		speedRate = rate;
	}

	public void ResetSpeedRate()
	{
		speedRate = beforeSpeedRate;
	}
}
