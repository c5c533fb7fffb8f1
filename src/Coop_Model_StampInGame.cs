using System;

/// <summary>A stamp sent in a battle (itv, its id), for the stamp manager to show over the sender's character.</summary>
[Serializable]
public class Coop_Model_StampInGame : Coop_Model_Integer
{
	public Coop_Model_StampInGame()
	{
		packet_type = PACKET_TYPE.STAMP_INGAME;
		dest_object_id = (int)DEST_OBJECT_ID.STAMP_MANAGER_ID;
	}
}
