/*
 * Holds a velocity, a direction value and a position for the PLAYER_MOVE_OUTSIDE_SYNC packet.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_PlayerMoveOutsideSync : Coop_Model_Base
{
    public float velocity;
    public float direction;
    public Vector3 position;

    public Coop_Model_PlayerMoveOutsideSync()
    {
        packet_type = PACKET_TYPE.PLAYER_MOVE_OUTSIDE_SYNC;
    }
}
