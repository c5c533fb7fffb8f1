using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parameter buff with levels: each time it is given again it climbs a level, up to num1 levels
/// (1 by default). Level n raises attack by statVal1 percent times n and defence by statVal2
/// percent times n; effect num0 + n - 1 shows the level. The hit's effect names the buff
/// (charge attack buff, sword charge buff, weapon model change), so each keeps its slot.
/// </summary>
public class CharacterStatusLevelupParamUp : CharacterStatusPlayerBuff
{
	protected int level;

	public static void AddLoadEffectIds(QuestGenerateModel.Attack.HitInfo hitInfo, List<QuestGenerateModel.Attack.HitInfo> hits, List<int> set)
	{
		if (0 < hitInfo.num0)
		{
			int max = Mathf.Max(1, hitInfo.num1);
			for (int i = 0; i < max; i++)
			{
				set.Add(hitInfo.num0 + i);
			}
		}
	}

	public static void AddLoadSeNames(QuestGenerateModel.Attack.HitInfo hitInfo, List<QuestGenerateModel.Attack.HitInfo> hits, List<string> o_seNameList)
	{
		string seName = GetSeName(hitInfo.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			o_seNameList.Add(seName);
		}
	}

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		int max = Mathf.Max(1, hit.num1);
		if (level < max)
		{
			level++;
		}
		DestoryEffect();
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 + level - 1 : -1);
		statusId = hit.effect;
		ApplyLevel();
		string seName = GetSeName(hit.statGain);
		if (!string.IsNullOrEmpty(seName))
		{
			Singleton<SoundManager>.I.PlaySplitSE(seName);
		}
	}

	protected virtual void ApplyLevel()
	{
		BuffParamData.Param p = new BuffParamData.Param();
		p.atkUpRate = hit.statVal1 * 0.01f * level;
		p.defUpRate = hit.statVal2 * 0.01f * level;
		SetPlayerBuffParam(p);
	}
}
