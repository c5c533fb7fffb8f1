/*
 * A shield level buff that, on setup, reads from the next hit row whether the recast timer should
 * be reset, and that removes itself when the owner finishes an action skill.
 */
using UnityEngine;

public class CharacterStatusKRShieldLevelBuff : CharacterStatusShieldLevelBuff
{
	protected bool isResetRecastTimerKr;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit);
		statusId = 184;
		var connectedHitOrderId = hit.orderId + 1;
		// The row at orderId + 1 must exist in the attack's hit list, or the index lookup throws.
		var nextHit = AttackTable.Datas[hit.attackId].hitDatas[connectedHitOrderId];

		// 0: 초기화 안함 / 1: 초기화 함
		isResetRecastTimerKr = (nextHit.faint == 1) ? true : false;
	}

	public override bool OnActionSkillFinish(ActionSkillTable.Data skill)
	{
		// An all-unit skill only clears the play flags and keeps the status, returning false.
		if (skill != null && skill.allUnitFlag)
		{
			isPlaying = false;
			isStartSkill = false;
			return false;
		}

		// Puppets only bail out when the skill has started but is no longer playing. Non-puppets
		// bail out whenever the skill is not playing.
		if (owner.IsPuppet)
		{
			if (isPlaying == false && isStartSkill)
				return false;
		}
		else if (isPlaying == false)
		{
			return false;
		}

		if(owner != null)
		{
			owner.RemoveStatus(Refer.Status.KRShieldLevelBuff);
		}
		End();
		return true;
	}

	public override bool IsResetRecastTimerKr()
	{
		return this.isResetRecastTimerKr;
	}

	public override void OnResetRecastTimerKr()
	{
		// Clearing the flag after a reset makes the recast reset happen once per setup.
		this.isResetRecastTimerKr = false;
	}
}
