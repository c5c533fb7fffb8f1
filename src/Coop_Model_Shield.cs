/*
 * Carries one isShield flag under the SHIELD packet type.
 */
using System;

[Serializable]
public class Coop_Model_Shield : Coop_Model_Base
{
    public bool isShield;

    public Coop_Model_Shield()
    {
        packet_type = PACKET_TYPE.SHIELD;
    }
}
