/*
 * Carries no fields; the RESUME packet type is the whole message.
 */
using System;

[Serializable]
public class Coop_Model_Resume : Coop_Model_Base
{
    public Coop_Model_Resume()
    {
        packet_type = PACKET_TYPE.RESUME;
    }
}
