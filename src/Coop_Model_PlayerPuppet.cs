/*
 * Holds a player id, a ringleader object id and eid for PLAYER_PUPPET.
 */
using System;

[Serializable]
public class Coop_Model_PlayerPuppet : Coop_Model_Base
{
    public int playerId;
    public int ringleaderObjectId;
    public int eid;

    public Coop_Model_PlayerPuppet()
    {
        packet_type = PACKET_TYPE.PLAYER_PUPPET;
    }
}
