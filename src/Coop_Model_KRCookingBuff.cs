/*
 * Holds attack, order, bullet and target ids, each set to -1 until a caller assigns it.
 */
using System;

[Serializable]
public class Coop_Model_KRCookingBuff : Coop_Model_Base
{
    public int atkId = -1;
    public int orderId = -1;
    public int bulletId = -1;
    public int targetId = -1;

    public Coop_Model_KRCookingBuff()
    {
        packet_type       = PACKET_TYPE.KR_COOKING_BUFF;
    }

}
