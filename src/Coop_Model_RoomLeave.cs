/*
 * Carries a token string and a kick flag for ROOM_LEAVE.
 */
using System;

[Serializable]
public class Coop_Model_RoomLeave : Coop_Model_Base
{
    public string token;
    public bool kick;

    public Coop_Model_RoomLeave()
    {
        packet_type = PACKET_TYPE.ROOM_LEAVE;
    }
}
