/// <summary>
/// A buff status that lends its owner, when a player, a parameter buff (BuffParamData.Param) under
/// its status id, and takes it back when the status ends. It is never a bad status.
/// </summary>
public abstract class CharacterStatusPlayerBuff : CharacterStatus
{
	/// <summary>
	/// Lends the owner, when a player, the given buff under this status id in place of the one lent before.
	/// </summary>
	protected void SetPlayerBuffParam(BuffParamData.Param param)
	{
		Player player = owner as Player;
		if (player != null)
		{
			player.BuffParams.RemoveParam(statusId);
			player.BuffParams.RegisterParam(statusId, param);
		}
	}

	protected override void OnDestroy()
	{
		Player player = owner as Player;
		if (player != null)
		{
			player.BuffParams.RemoveParam(statusId);
		}
		base.OnDestroy();
	}

	public override bool IsBad()
	{
		return false;
	}
}
