/*
 * Holds player and reviver ids, an hpRate, an effect id and a list of user continue tokens, which
 * starts null.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class Coop_Model_RaysAction : Coop_Model_Base
{

	public int playerId;
	
	public int reviverId;
	
	public float hpRate;
	
	public int effectId;
	
	public List<QuestGenerateModel.UserContinueToken> userContinueTokens;

    public Coop_Model_RaysAction()
    {
        packet_type = PACKET_TYPE.RAYS_ACTION;
    }
}
