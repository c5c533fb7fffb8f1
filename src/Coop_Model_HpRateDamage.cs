/*
 * Reuses the whole Coop_Model_Damage payload and conversion and changes only the packet type to
 * HPRATE_DAMAGE.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_HpRateDamage : Coop_Model_Damage
{
    public Coop_Model_HpRateDamage()
    {
        packet_type = PACKET_TYPE.HPRATE_DAMAGE;
    }
    public Coop_Model_HpRateDamage( DamageData damage ) : base(damage)
    {
        // The base constructor sets DAMAGE first, so this assignment must come after it to
        // overwrite that value.
        packet_type = PACKET_TYPE.HPRATE_DAMAGE;
    }
}
