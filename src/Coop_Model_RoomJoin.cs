/*
 * Carries a room id string for the ROOM_JOIN packet type.
 */
using System;

[Serializable]
public class Coop_Model_RoomJoin : Coop_Model_Base
{
    public string roomId;

    public Coop_Model_RoomJoin()
    {
        packet_type = PACKET_TYPE.ROOM_JOIN;
    }
}
