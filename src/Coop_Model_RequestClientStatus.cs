/*
 * Carries no fields; the REQUEST_CLIENT_STATE packet type is the whole message.
 */
using System;

[Serializable]
public class Coop_Model_RequestClientStatus : Coop_Model_Base
{
    public Coop_Model_RequestClientStatus()
    {
        packet_type = PACKET_TYPE.REQUEST_CLIENT_STATE;
    }
}
