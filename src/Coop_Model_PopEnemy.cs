/*
 * Holds key and transId integers for the POP_ENEMY packet.
 */
using System;

[Serializable]
public class Coop_Model_PopEnemy : Coop_Model_Base
{
    public int key;
    public int transId;

    public Coop_Model_PopEnemy()
    {
        packet_type = PACKET_TYPE.POP_ENEMY;
    }
}
