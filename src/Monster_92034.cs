/*
 * Wraps Monster_2034 so its barrier and monster-pop behaviour are each off while the matching
 * public flag is true, which is the default.
 */
using UnityEngine;

public class Monster_92034 : Monster_2034
{
	// WaveDataからフラグを引いてステージ非依存に動作を切り替える
	public bool isInvalidBarrier = true;
	public bool isInvalidPopMonster = true;
	
	protected override void UpdateBarrier ()
	{
		if (isInvalidBarrier){
			return;
		}
		base.UpdateBarrier ();
	}
	
	protected override void UpdatePopMonster ()
	{
		if (isInvalidPopMonster){
			return;
		}
		base.UpdatePopMonster ();
	}
	
	protected override void PopEnemy (object[] args)
	{
		// Direct PopEnemy calls are gated as well as the update, just as all four barrier hooks
		// are.
		if( isInvalidPopMonster ) {
			return;
		}
		base.PopEnemy (args);
	}
	
	protected override void RemoveBarrier (bool isBreak)
	{
		if (isInvalidBarrier){
			return;
		}
		base.RemoveBarrier (isBreak);
	}
	
	protected override void CreateBarrier (object[] args)
	{
		if (isInvalidBarrier){
			return;
		}
		base.CreateBarrier (args);
	}

	protected override void DestroyBarrier()
	{
		if (isInvalidBarrier){
			return;
		}
		base.DestroyBarrier ();
	}
}
