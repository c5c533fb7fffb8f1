/*
 * Holds one skill id in sid, which is exposed as CatchSuccessActionSkillId.
 */
using System;

[Serializable]
public class Coop_Model_MonsterCatch : Coop_Model_Base
{
    public int sid;
    public int CatchSuccessActionSkillId { get { return sid; } set { sid = value; } }

    public Coop_Model_MonsterCatch()
    {
        packet_type = PACKET_TYPE.MONSTER_CATCH;
    }
}
