/*
 * A boss variant with three barrier effect ids that plays idle instead of damage motions.
 */
using UnityEngine;

public class Monster_2144 : BossMonster {

	public override int[] GetBarrierEffectIds()
	{
		return new int[]{
			1950, 1951, 1952
		};
	}

	public override void PlayMotionDamage()
	{
		// 全方面から叩かれて、Resultがおかしくなるので、殴られはさせない
		PlayMotionIdle ();
	}
}
