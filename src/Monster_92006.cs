/*
 * Runs Monster_2006 with attack, motion and move speed set to 2 from Start. Its pop-enemy
 * transform is the child named Enemy_spawn_pos_L.
 */
using UnityEngine;

public class Monster_92006 : Monster_2006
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

	protected override Transform FindTransformPopEnemy()
	{
		// オメガは左手のspawn_posを返す
		return StageObject.FindTransformInChildren( myTransform, "Enemy_spawn_pos_L" );
	}
}
