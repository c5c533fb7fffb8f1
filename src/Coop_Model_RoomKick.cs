/*
 * Carries one token string under the ROOM_KICK packet type.
 */
using System;

[Serializable]
public class Coop_Model_RoomKick : Coop_Model_Base
{
    public string token;
	
	public Coop_Model_RoomKick()
	{
	    packet_type = PACKET_TYPE.ROOM_KICK;
	}
}
