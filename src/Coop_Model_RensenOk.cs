/*
 * Carries no fields; only its RENSEN_OK packet type is set.
 */
using System;

[Serializable]
public class Coop_Model_RensenOk : Coop_Model_Base
{
    public Coop_Model_RensenOk()
    {
        packet_type = PACKET_TYPE.RENSEN_OK;
    }
}
