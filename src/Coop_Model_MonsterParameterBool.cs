/*
 * Pairs a string key k with a boolean bv, which are exposed as Key and BoolValue.
 */
using System;

[Serializable]
public class Coop_Model_MonsterParameterBool : Coop_Model_Base
{
    public string k;
    public bool bv;

    public string Key { get { return k; } set { k = value; } }

    public bool BoolValue { get { return bv; } set { bv = value; } }

    public Coop_Model_MonsterParameterBool()
    {
        packet_type = PACKET_TYPE.MONSTER_PARAMETER_BOOL;
	}
}
