using UnityEngine;

/// <summary>
/// A buff for the owner's next num0 action skills: SkillAtkUpTimes raises their damage and
/// SkillSpDownTimes lowers their SP cost, by statVal1 percent. Each skill used spends one time; the
/// status ends after the skill that spent the last one.
/// </summary>
public class CharacterStatusSkillUpTimes : CharacterStatusPlayerBuff
{
	/// <summary>
	/// The statuses that count down per skill use.
	/// </summary>
	public static readonly Refer.Status[] SkillUpTimesEffectIds = new Refer.Status[]
	{
		Refer.Status.SkillAtkUpTimes,
		Refer.Status.SkillSpDownTimes,
	};

	int remainTimes;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, -1);
		statusId = hit.effect;
		remainTimes = hit.num0 > 0 ? hit.num0 : 1;

		BuffParamData.Param p = new BuffParamData.Param();
		if ((Refer.Status)hit.effect == Refer.Status.SkillSpDownTimes)
		{
			p.spDownRate = hit.statVal1 * 0.01f;
		}
		else
		{
			p.actionSkillDamageUpRate = hit.statVal1 * 0.01f;
		}
		SetPlayerBuffParam(p);
	}


	/// <summary>
	/// Spends one time; false when none was left.
	/// </summary>
	public bool UseOnce()
	{
		if (remainTimes <= 0)
		{
			return false;
		}
		remainTimes--;
		return true;
	}

	public override void OnActionSkillStart()
	{
		if (hit != null && hit.num2 > 0 && Singleton<EffectManager>.IsValid())
		{
			Singleton<EffectManager>.I.Create(hit.num2, owner.statusTransform);
		}
	}

	public override bool OnActionSkillFinish(ActionSkillTable.Data skill)
	{
		if (remainTimes <= 0)
		{
			End();
			return true;
		}
		return false;
	}
}
