using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 射撃レベルアップ: each action skill the owner starts raises the level of its shots, up to num1
/// levels (3 by default); every level adds statVal1 percent to the damage of its normal attacks.
/// Effect num0 + level shows the level.
/// </summary>
public class CharacterStatusShootBulletLevelUp : CharacterStatusPlayerBuff
{
	protected int level;

	public static void GetEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<int> set)
	{
		if (0 < hitInfo.num0)
		{
			int max = hitInfo.num1 > 0 ? hitInfo.num1 : 3;
			for (int i = 0; i <= max; i++)
			{
				set.Add(hitInfo.num0 + i);
			}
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

	protected virtual Refer.Status LevelStatus { get { return Refer.Status.ShootBulletLevelup; } }

	protected int MaxLevel
	{
		get { return hit != null && hit.num1 > 0 ? hit.num1 : 3; }
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		level = 0;
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)LevelStatus;
		ApplyLevel();
	}

	public override void OnActionSkillStart(int actionSkillId)
	{
		if (level >= MaxLevel)
		{
			return;
		}
		level++;
		ApplyLevel();
		if (hit.num0 > 0)
		{
			DestoryEffect();
			effectId = hit.num0 + level;
			PlayEffect(effectId);
		}
		string seName = GetSeName(hit.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			Singleton<SoundManager>.I.PlaySplitSE(seName);
		}
	}

	protected virtual void ApplyLevel()
	{
		BuffParamData.Param p = new BuffParamData.Param();
		p.normalAttackDamageUpRate = hit.statVal1 * 0.01f * level;
		SetPlayerBuffParam(p);
	}
}
