using System;

/// <summary>
/// A client's room status (CoopManager.ClientStatus as an int).
/// </summary>
[Serializable]
public class Coop_Model_ClientStatus : Coop_Model_Base
{
	public int status;

	public Coop_Model_ClientStatus()
	{
		packet_type = PACKET_TYPE.CLIENT_STATE;
		dest_object_id = (int)DEST_OBJECT_ID.COOP_MANAGER_ID;
	}
}
