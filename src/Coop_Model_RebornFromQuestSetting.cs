/*
 * Holds a player id, an effect id and a list of user continue tokens, which is null until a caller
 * assigns it.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class Coop_Model_RebornFromQuestSetting : Coop_Model_Base
{
	public int playerId;
	
	public int effectId;
	
	public List<QuestGenerateModel.UserContinueToken> userContinueTokens;

	public Coop_Model_RebornFromQuestSetting()
    {
        packet_type = PACKET_TYPE.REBORN_FROM_QUEST_SETTING;
    }
}
