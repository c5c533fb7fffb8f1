/*
 * Holds a player id and eid under the PLAYER_PRE_PUPPET packet type.
 */
using System;

[Serializable]
public class Coop_Model_PlayerPrePuppet : Coop_Model_Base
{
    public int playerId;
    public int eid;

    public Coop_Model_PlayerPrePuppet()
    {
        packet_type = PACKET_TYPE.PLAYER_PRE_PUPPET;
    }
}
