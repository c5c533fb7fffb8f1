using UnityEngine;

/// <summary>
/// Regen given to a monster by its own action; it works like the player regen but under its own
/// status id, so both can be on one character.
/// </summary>
public class CharacterStatusMonsterRegen : CharacterStatusRegen
{
	protected override Refer.Status RegenStatus { get { return Refer.Status.MonsterRegen; } }

	protected override void OnSlipAction()
	{
		// Monsters heal on the host only; the HP reaches the others with the usual sync.
		if (CoopManager.IsValid() && CoopManager.I.IsCoop && !CoopManager.I.IsHostPlayer())
		{
			return;
		}
		base.OnSlipAction();
	}
}
