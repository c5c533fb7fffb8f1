using System;

/// <summary>
/// The end of a death count-down: the receiver forces the character's death, or only its
/// down when CanDeath is false.
/// </summary>
[Serializable]
public class Coop_Model_CountDownDeath : Coop_Model_Base
{
	public bool cd;
	public bool CanDeath { get { return cd; } set { cd = value; } }

	public Coop_Model_CountDownDeath()
	{
		packet_type = PACKET_TYPE.COUNTDOWN_DEATH;
	}
}
