/*
 * Runs Monster_2023 at double motion and move speed. Once HP falls to half, speed rises to 2.25
 * with a long anger state, and death returns it to normal speed.
 */
using UnityEngine;

public class Monster_92023 : Monster_2023
{
	protected const float BASE_MOTION_SPEED = 2.0f;		//これを1.0とする
	protected const float ANGRY_MOTION_SPEED = 2.25f;	//これを1.125とする
	protected const float ANGRY_HP_RATE = 0.5f;			// HPが50%で覚醒
	protected const float ANGRY_STATE_TIME = 1200f;		// ボスが死なぬ限り、覚醒し続て欲しい(ため、ステート時間を長くしている)

	protected bool isMotionSpeedLock = false;

	protected override void Start()
	{
		base.Start ();
		isMotionSpeedLock = false;

		SetMotionSpeedRate (BASE_MOTION_SPEED);
	}

	public override int Damage(DamageData damage)
	{
		int result = base.Damage (damage);
		
		// The IsAngry check makes this fire once per anger state, and none starts during the last
		// skill.
		if(!isLastSkill && !IsAngry && HpRate <= ANGRY_HP_RATE)
		{
			SetMotionSpeedRate(ANGRY_MOTION_SPEED);
			Angry(ANGRY_STATE_TIME);
		}
		
		return result;
	}

	public override void Death()
	{
		base.Death ();

		if( isMotionSpeedLock ) {
			return;
		}
		// The lock limits the reset to 1x to the first Death call.
		isMotionSpeedLock = true;

		// 死んだら等倍
		SetMotionSpeedRate (1f);
	}

	public void SetMotionSpeedRate(float rate)
	{
		AttackSpeedRate = rate;
		SetupAllMotionSpeedKr( rate );
		
		// 移動速度はモーション速度と同じにしておく
		MoveSpeedCoefficient = rate;
	}
}
