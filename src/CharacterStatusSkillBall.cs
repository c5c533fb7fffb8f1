using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキル玉: statVal1 balls (1 by default, effect num0) float over the owner; each action skill it
/// starts uses one up and gives back statVal2 SP (num0+1 plays). The status ends with the last
/// ball.
/// </summary>
public class CharacterStatusSkillBall : CharacterStatus
{
	int ballCount;

	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> set)
	{
		if (0 < hitInfo.num0)
		{
			set.Add(hitInfo.num0);
			set.Add(hitInfo.num0 + 1);
		}
	}

	public static void GetSeNameList(QuestGenerateModel.Attack.HitInfo hitInfo, List<string> o_seNameList)
	{
		string seName = GetSeName(hitInfo.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			o_seNameList.Add(seName);
		}
	}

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
		if (hit.num0 > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(hit.num0 + 1, owner.statusTransform);
		}
		string seName = GetSeName(hit.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			Singleton<SoundManager>.I.PlaySplitSE(seName);
		}
		if (ballCount <= 0)
		{
			End();
		}
	}

	public override bool IsBad()
	{
		return false;
	}
}
