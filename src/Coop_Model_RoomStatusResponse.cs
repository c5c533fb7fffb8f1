/*
 * Carries a list of user id strings that starts empty; the UserIds setter replaces the list itself
 * rather than its contents.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class Coop_Model_RoomStatusResponse : Coop_Model_Base
{	
	public List<string> ids = new List<string>();

    public List<string> UserIds { get { return ids; } set { ids = value; } }

	public Coop_Model_RoomStatusResponse()
    {
        packet_type = PACKET_TYPE.ROOM_STATUS_RESPONSE;
    }
}
