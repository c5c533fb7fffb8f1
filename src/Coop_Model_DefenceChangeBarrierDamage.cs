/*
 * Carries one integer damage amount in damage, also exposed as DAMAGE; the value constructor sets
 * the packet type, then the amount through DAMAGE.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_DefenceChangeBarrierDamage : Coop_Model_Base
{
    //ダメージ
    public int damage;

    public int DAMAGE { get { return damage; } set { damage = value; } }

    public Coop_Model_DefenceChangeBarrierDamage()
    {
        packet_type       = PACKET_TYPE.DEFENCE_CHANGE_BARRIER_DAMAGE;
    }
    public Coop_Model_DefenceChangeBarrierDamage( int value )
    {
        packet_type       = PACKET_TYPE.DEFENCE_CHANGE_BARRIER_DAMAGE;
        DAMAGE = value;
    }
}
