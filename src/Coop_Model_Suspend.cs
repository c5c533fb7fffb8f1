using System;

/// <summary>
/// Suspend signal (the app went to the background). The packet type is the only payload.
/// </summary>
[Serializable]
public class Coop_Model_Suspend : Coop_Model_Base
{
	public Coop_Model_Suspend()
	{
		packet_type = PACKET_TYPE.SUSPEND;
	}
}
