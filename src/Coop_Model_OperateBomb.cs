/*
 * Carries a collision count and a skip flag. The two-argument constructor chains to the default
 * one for the packet type, then sets both values.
 */
using System;

[Serializable]
public class Coop_Model_OperateBomb : Coop_Model_Base
{
    public int cc;
    public int CollisionCount { get { return cc; } set { cc = value; } }
    public bool sf;
    public bool SkipFlag { get { return sf; } set { sf = value; } }

    public Coop_Model_OperateBomb()
    {
        packet_type = PACKET_TYPE.OPERATE_BOMB;
    }
    public Coop_Model_OperateBomb(int count, bool skipFlag) : this()
    {
        CollisionCount = count;
        SkipFlag = skipFlag;
    }
}
