using System;

/// <summary>
/// A character's new target; -1 for none.
/// </summary>
[Serializable]
public class Coop_Model_Target : Coop_Model_Base
{
	public int tid = -1;
	public int TargetObjectId { get { return tid; } set { tid = value; } }

	public Coop_Model_Target()
	{
		packet_type = PACKET_TYPE.TARGET;
	}
}
