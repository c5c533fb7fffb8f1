/*
 * Carries one IsUnlock flag under the HIT packet type.
 */
using System;

[Serializable]
public class Coop_Model_Hit : Coop_Model_Base
{
    public bool IsUnlock;

    public Coop_Model_Hit()
    {
        packet_type = PACKET_TYPE.HIT;
    }
}
