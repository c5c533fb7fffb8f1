/*
 * Carries a skipIndex and a type integer for SKIPACTION.
 */
using System;

[Serializable]
public class Coop_Model_SkipAction : Coop_Model_Base
{
    public int skipIndex;
    public int type;

    public Coop_Model_SkipAction()
    {
        packet_type = PACKET_TYPE.SKIPACTION;
    }
}
