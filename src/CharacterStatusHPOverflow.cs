using UnityEngine;

/// <summary>
/// HP overflow barrier: gives a player statVal1 percent of its max HP as overflow HP that takes
/// damage first. It ends when the overflow is used up (Player removes it) or the time runs out.
/// </summary>
public class CharacterStatusHPOverflow : CharacterStatus
{
	const int HP_OVERFLOW_EFFECT_ID = 2160;

	public override void Setup(Character owner, AttackTable.HitData hit)
	{
		base.Setup(owner, hit, HP_OVERFLOW_EFFECT_ID);
		statusId = (int)Refer.Status.HPOverflowBarrier;

		Player player = owner as Player;
		if (player != null)
		{
			float amount = owner.MaxHp * hit.statVal1 * 0.01f;
			if (player.OverFlowHp.val < amount)
			{
				player.OverFlowHp.val = amount;
			}
		}
	}

	protected override void OnDestroy()
	{
		Player player = owner as Player;
		if (player != null)
		{
			player.OverFlowHp.val = 0f;
		}
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
