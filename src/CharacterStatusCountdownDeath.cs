using UnityEngine;

/// <summary>
/// 死の宣告: when the countdown (statVal2 seconds, 10 by default) runs out the owner dies, unless
/// something keeps it from dying, in which case it is left at 1 HP.
/// </summary>
public class CharacterStatusCountdownDeath : CharacterStatus
{
	const int COUNTDOWN_EFFECT_ID = 8361;
	const int DEATH_EFFECT_ID = 8359;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, COUNTDOWN_EFFECT_ID);
		statusId = (int)Refer.Status.CountdownDeath;
	}

	protected override float GetEffectTime()
	{
		return GetEffectTime(false);
	}

	public override bool OnTimeupStatus()
	{
		// Only the side that owns the character decides the death; puppets follow its HP.
		if (owner.IsOriginal || owner.IsStandalone)
		{
			if (Singleton<EffectManager>.IsValid())
			{
				Singleton<EffectManager>.I.Create(DEATH_EFFECT_ID, owner.statusTransform);
			}
			owner.ForceDeath();
		}
		return base.OnTimeupStatus();
	}

	public override bool IsCancel()
	{
		return false;
	}
}
