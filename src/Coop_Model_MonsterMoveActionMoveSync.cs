/*
 * Carries a movement speed and a rotation, stored in speed and rot and wrapped by MoveSpeed and
 * MoveRotation for the move-sync packet.
 */
using System;

[Serializable]
public class Coop_Model_MonsterMoveActionMoveSync : Coop_Model_Base
{
    public float speed;
    public float rot;

    public float MoveSpeed { get { return speed; } set { speed = value; } }
    public float MoveRotation { get { return rot; } set { rot = value; } }

    public Coop_Model_MonsterMoveActionMoveSync()
    {
        packet_type = PACKET_TYPE.MONSTER_STATE_MOVE_ACTION_MOVE_SYNC;
    }
}
