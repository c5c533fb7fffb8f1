using System;

/// <summary>
/// A player's change of weapon sub type (wst) at a skill level; playEffect plays the change
/// effect on the receiving side as well.
/// </summary>
[Serializable]
public class Coop_Model_WeaponSubType : Coop_Model_Base
{
	public int wst;
	public int level;
	public bool playEffect;

	public Coop_Model_WeaponSubType()
	{
		packet_type = PACKET_TYPE.WEAPON_SUB_TYPE;
	}
}
