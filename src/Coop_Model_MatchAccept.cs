/*
 * Carries no fields; only its MATCH_START_ACCEPT packet type is set.
 */
using System;

[Serializable]
public class Coop_Model_MatchAccept : Coop_Model_Base
{
    public Coop_Model_MatchAccept()
    {
        packet_type = PACKET_TYPE.MATCH_START_ACCEPT;
    }
}
