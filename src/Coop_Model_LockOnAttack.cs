/*
 * Holds a target object id, an effect id and that effect's lifetime under the DRAG_LOCK_ON_ATTACK
 * packet type.
 */
using System;
using UnityEngine;

[Serializable]
public class Coop_Model_LockOnAttack : Coop_Model_Base
{
    public int targetObjectId;
    public int effectId;
    public float effectLifeTime;

    public Coop_Model_LockOnAttack()
    {
        packet_type = PACKET_TYPE.DRAG_LOCK_ON_ATTACK;
    }
}
