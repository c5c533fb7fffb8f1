using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Charge attack buff with levels: besides the level buff, each charge attack of the owner climbs
/// a level, and the levels raise the damage of its charged (special) attacks.
/// </summary>
public class CharacterStatusLevelupParamUpChargeAttack : CharacterStatusLevelupParamUp
{
	public static void GetSeNameList(QuestGenerateModel.Attack.HitInfo hitInfo, List<QuestGenerateModel.Attack.HitInfo> hits, List<string> o_seNameList)
	{
		AddLoadSeNames(hitInfo, hits, o_seNameList);
	}

	public override void OnChargeAttack()
	{
		if (hit != null && level < Mathf.Max(1, hit.num1))
		{
			level++;
			ApplyLevel();
			if (hit.num0 > 0)
			{
				DestoryEffect();
				effectId = hit.num0 + level - 1;
				PlayEffect(effectId);
			}
		}
	}

	protected override void ApplyLevel()
	{
		BuffParamData.Param p = new BuffParamData.Param();
		p.atkUpRate = hit.statVal1 * 0.01f * level;
		p.defUpRate = hit.statVal2 * 0.01f * level;
		p.specialAttackDamageUpRate = hit.statVal1 * 0.01f * level;
		SetPlayerBuffParam(p);
	}
}
