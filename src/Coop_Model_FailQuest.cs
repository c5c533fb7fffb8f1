/*
 * Carries no data beyond its QUEST_FAIL packet type.
 */
using System;

[Serializable]
public class Coop_Model_FailQuest : Coop_Model_Base
{
    public Coop_Model_FailQuest()
    {
        packet_type = PACKET_TYPE.QUEST_FAIL;
    }
}
