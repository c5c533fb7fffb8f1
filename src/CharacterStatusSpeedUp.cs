/*
 * A comparable speed buff whose rate is hit.Num0 percent scaled by baseRateSpeed, so Num0 30 gives
 * 0.3. ResetBaseSpeed makes GetRate return 0 while the status stays active.
 */
using UnityEngine;

public class CharacterStatusSpeedUp : ComparableStatus
{
	float baseRateSpeed = 1f;
	
	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, 26);
		this.statusId = (int)Refer.Status.SpeedUp;

		// Restored on every setup, so a reset from an earlier use does not carry over.
		baseRateSpeed = 1f;

		//レートスピード初期化
		Player p = owner as Player;
		if (p != null)
		{
			var beeInfest = p.GetStatus(Refer.Status.BeeInfest) as CharacterStatusBeeInfest;
			if (beeInfest != null)
			{
				beeInfest.ResetBaseSpeed();
			}
		}
	}

	public override float GetRate()
	{
		return this.baseRateSpeed * hit.Num0 * 0.01f;
	}

	public override bool IsBad()
	{
		return false;
	}

	public void ResetBaseSpeed() {
		baseRateSpeed = 0f;
	}
}
