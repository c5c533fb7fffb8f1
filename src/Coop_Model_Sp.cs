/*
 * Carries one integer, sp, wrapped by SP; the value constructor sets the packet type and then the
 * value.
 */
using System;

[Serializable]
public class Coop_Model_Sp : Coop_Model_Base
{
    public int sp;

    public int SP
    {
        get { return sp; }
        set { sp = value; }
    }

    public Coop_Model_Sp()
    {
        packet_type = PACKET_TYPE.SP;
    }

    public Coop_Model_Sp( int value )
    {
        packet_type = PACKET_TYPE.SP;
        SP          = value;
    }
}
