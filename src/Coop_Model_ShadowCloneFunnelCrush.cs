/*
 * Carries one bodyId under the SHADOW_CLONE_FUNNEL_CRUSH packet type.
 */
using System;

[Serializable]
public class Coop_Model_ShadowCloneFunnelCrush : Coop_Model_Base
{
    public int bodyId;

    public Coop_Model_ShadowCloneFunnelCrush()
    {
        packet_type = PACKET_TYPE.SHADOW_CLONE_FUNNEL_CRUSH;
    }
}
