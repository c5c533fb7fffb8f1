using UnityEngine;

/// <summary>
/// スキル玉: statVal1 balls (1 by default, effect num0) float over the owner; each action skill it
/// starts uses one up and gives back statVal2 SP (num0+1 plays). The status ends with the last
/// ball.
/// </summary>
public class CharacterStatusSkillBall : CharacterStatusTriggerEffect
{
	int ballCount;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)Refer.Status.SkillBall;
		ballCount = hit.statVal1 > 0 ? hit.statVal1 : 1;
	}

	public override void OnActionSkillStart(int actionSkillId)
	{
		if (ballCount <= 0)
		{
			return;
		}
		ballCount--;
		Player player = owner as Player;
		if (player != null && hit.statVal2 > 0)
		{
			player.AddSp(hit.statVal2, true, false);
		}
		PlayTriggerEffect(owner.statusTransform);
		PlayTriggerSe();
		if (ballCount <= 0)
		{
			End();
		}
	}
}
