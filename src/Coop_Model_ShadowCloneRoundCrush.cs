/*
 * Carries a bodyId and the isBurst and isChase flags for SHADOW_CLONE_ROUND_CRUSH.
 */
using System;

[Serializable]
public class Coop_Model_ShadowCloneRoundCrush : Coop_Model_Base
{
    public int bodyId;

    public bool isBurst;
    public bool isChase;

    public Coop_Model_ShadowCloneRoundCrush()
    {
        packet_type = PACKET_TYPE.SHADOW_CLONE_ROUND_CRUSH;
    }
}
