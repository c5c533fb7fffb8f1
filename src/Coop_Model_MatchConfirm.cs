/*
 * Carries no fields; only its MATCH_START_CONFIRM packet type is set.
 */
using System;

[Serializable]
public class Coop_Model_MatchConfirm : Coop_Model_Base
{
    public Coop_Model_MatchConfirm()
    {
        packet_type = PACKET_TYPE.MATCH_START_CONFIRM;
    }
}
