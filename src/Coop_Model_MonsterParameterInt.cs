/*
 * Pairs a string key k with an integer itv, which are exposed as Key and IntegerValue under
 * MONSTER_PARAMETER_INT.
 */
using System;

[Serializable]
public class Coop_Model_MonsterParameterInt : Coop_Model_Base
{
	//汎用キー
	public string k;
	
	//汎用整型値
	public int itv;
	
	public string Key { get { return k; } set { k = value; } }
	
	public int IntegerValue { get { return itv; } set { itv = value; } }

	public Coop_Model_MonsterParameterInt()
    {
        packet_type = PACKET_TYPE.MONSTER_PARAMETER_INT;
    }
}
