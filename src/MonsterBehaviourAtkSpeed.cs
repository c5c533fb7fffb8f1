/*
 * Temporarily changes the owner's attack speed rate. SpeedUp saves the current rate, applies the
 * new one and starts a timer. Update counts the timer down by the 3D delta time, and at zero Reset
 * restores the saved rate and marks the change as finished.
 */
using System.Collections.Generic;

public class MonsterBehaviourAtkSpeed : MonsterBehaviour
{
	private float? beforeSpeedRate;
	private float timer;
	private List<string> motionNameList = new List<string>();

	public MonsterBehaviourAtkSpeed(Monster owner)
			: base(owner)
	{ }

	public override BehaviourType GetBehaviourType()
	{
		return BehaviourType.AtkSpeed;
	}

	public override void Setup()
	{
		motionNameList.Clear();
		string[] list = owner.GetSpeedUpMotionNameList();
		if(list != null) {
			motionNameList.AddRange(list);
		}
	}

	public override void Update()
	{
		if (0f < timer) {
			timer -= Singleton<TimeManager>.I.DeltaTime3D;
			if (timer <= 0f) {
				Reset();
			}
		}
	}

	public override void OnDestroy()
	{
		motionNameList.Clear();
	}

	public void SpeedUp(float speedRate, float time)
	{
		// A second SpeedUp before Reset saves the already raised rate, so Reset then returns to
		// that rate.
		beforeSpeedRate = owner.AttackSpeedRate;
		owner.SetupAttackSpeedRate(speedRate);
		timer = time;
    }

	public void Reset()
	{
		// Needs an earlier SpeedUp, because casting a null saved rate throws.
		owner.SetupAttackSpeedRate((float)beforeSpeedRate);
		beforeSpeedRate = null;
	}

	public bool IsSpeedUpEnableMotion(string name)
	{
		return motionNameList.Contains(name);
	}

	public bool IsSpeedUpActionEffect()
	{
		return true;
	}

	public bool isSpeedChanging()
	{
		return beforeSpeedRate != null;
	}
}
