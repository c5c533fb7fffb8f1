/*
 * Holds body, shooter and bullet ids, plus a hit point split into the floats hitX, hitY and hitZ.
 */
using System;

[Serializable]
public class Coop_Model_PumpkinBomCrush : Coop_Model_Base
{
    public int bodyId;
    public int shooterId;
    public int bulletId;
    public float hitX;
    public float hitY;
    public float hitZ;

    public Coop_Model_PumpkinBomCrush()
    {
        packet_type = PACKET_TYPE.PUMPKINBOM_CRUSH;
    }
}
