/*
 * Carries one bodyId under the SHADOW_CLONE_CRUSH packet type.
 */
using System;

[Serializable]
public class Coop_Model_ShadowCloneCrush : Coop_Model_Base
{
    public int bodyId;

    public Coop_Model_ShadowCloneCrush()
    {
        packet_type = PACKET_TYPE.SHADOW_CLONE_CRUSH;
    }
}
