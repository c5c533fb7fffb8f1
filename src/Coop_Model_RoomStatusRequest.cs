/*
 * Carries a room id in rid, which is exposed as RoomId, for the ROOM_STATUS_REQUEST packet.
 */
using System;


[Serializable]
public class Coop_Model_RoomStatusRequest : Coop_Model_Base
{
    public string rid;

    public string RoomId { get { return rid; } set { rid = value; } }

    public Coop_Model_RoomStatusRequest()
    {
        packet_type = PACKET_TYPE.ROOM_STATUS_REQUEST;
    }
}
