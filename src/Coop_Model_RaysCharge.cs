/*
 * Holds a player id, the charge and current times, the limit and rays counts, an enable flag and
 * an effect id.
 */
using System;

[Serializable]
public class Coop_Model_RaysCharge : Coop_Model_Base
{	
	public int playerId;

    public float chargeTime;
	
	public float currentTime;

    public int limitCount;

    public int raysCount;

    public bool isEnable;

    public int effectId;

	public Coop_Model_RaysCharge()
    {
        packet_type = PACKET_TYPE.RAYS_CHARGE;
    }
}
