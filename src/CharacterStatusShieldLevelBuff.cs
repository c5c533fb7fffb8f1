using UnityEngine;

/// <summary>
/// シールドレベルバフ: while the owner's next action skill plays, each shield-level attack gains
/// statVal1 shield points per shield level (GetSprByShieldLevelBuff); the buff is used up when
/// that skill finishes.
/// </summary>
public class CharacterStatusShieldLevelBuff : CharacterStatus
{
	/// <summary>
	/// Set while the skill that uses the buff plays.
	/// </summary>
	protected bool isPlaying;

	/// <summary>
	/// Set once that skill started.
	/// </summary>
	protected bool isStartSkill;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, hit.num0 > 0 ? hit.num0 : -1);
		statusId = (int)Refer.Status.ShieldLevelBuff;
		isPlaying = false;
		isStartSkill = false;
	}

	public override void OnActionSkillStart()
	{
		isPlaying = true;
		isStartSkill = true;
	}

	public override void OnActionSkillStart(int actionSkillId)
	{
		OnActionSkillStart();
	}

	public override bool OnActionSkillFinish(ActionSkillTable.Data skill)
	{
		if (!isPlaying)
		{
			return false;
		}
		isPlaying = false;
		End();
		return true;
	}

	/// <summary>
	/// Extra shield points of an attack: statVal1 per shield level of the owner.
	/// </summary>
	public int GetSprByShieldLevelBuff()
	{
		Player player = owner as Player;
		if (player == null || hit == null)
		{
			return 0;
		}
		return hit.statVal1 * (int)player.GetShieldLevel();
	}

	/// <summary>
	/// Whether finishing the skill also resets the skill recast timers.
	/// </summary>
	public virtual bool IsResetRecastTimerKr()
	{
		return false;
	}

	public virtual void OnResetRecastTimerKr()
	{
	}

	public override bool IsBad()
	{
		return false;
	}
}
