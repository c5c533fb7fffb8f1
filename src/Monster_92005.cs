/*
 * Runs Monster_2005 at double speed: Start sets attack speed, all motion speeds and the movement
 * coefficient to 2.
 */
using UnityEngine;

public class Monster_92005 : Monster_2005
{
	protected const float BASE_MOTION_SPEED = 2.0f;		//これを1.0とする
	
	protected override void Start()
	{
		base.Start ();

		SetMotionSpeedRate (BASE_MOTION_SPEED);
	}
	
	public void SetMotionSpeedRate(float rate)
	{
		AttackSpeedRate = rate;
		SetupAllMotionSpeedKr( rate );
		
		// 移動速度はモーション速度と同じにしておく
		MoveSpeedCoefficient = rate;
	}
}
