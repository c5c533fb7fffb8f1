/*
 * Carries no fields; only its MATCH_START packet type is set.
 */
using System;

[Serializable]
public class Coop_Model_MatchStart : Coop_Model_Base
{
    public Coop_Model_MatchStart()
    {
        packet_type = PACKET_TYPE.MATCH_START;
    }
}
