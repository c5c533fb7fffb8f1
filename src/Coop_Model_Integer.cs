/*
 * Carries one integer in itv, which is also exposed as IntegerValue.
 */
using System;

[Serializable]
public class Coop_Model_Integer : Coop_Model_Base
{
	//汎用整型値
	public int itv;
	
	public int IntegerValue { get { return itv; } set { itv = value; } }

	public Coop_Model_Integer()
    {
        packet_type = PACKET_TYPE.INTEGER;
    }
}
