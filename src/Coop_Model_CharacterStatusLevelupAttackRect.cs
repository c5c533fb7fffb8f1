using System;

/// <summary>
/// Level of a levelling attack area; finish marks the last packet, sent when the status ends.
/// </summary>
[Serializable]
public class Coop_Model_CharacterStatusLevelupAttackRect : Coop_Model_CharacterStatusEvent
{
	public int currentLevel;
	public bool finish;

	public Coop_Model_CharacterStatusLevelupAttackRect()
	{
		packet_type = PACKET_TYPE.CHARACTER_STATUS_LEVELUP_ATTACK_RECT;
	}

	public Coop_Model_CharacterStatusLevelupAttackRect(Character owner, int statusId)
		: base(owner, statusId)
	{
		packet_type = PACKET_TYPE.CHARACTER_STATUS_LEVELUP_ATTACK_RECT;
	}
}
