/*
 * Holds the carryable object's position, wrapped by CarryableObjectPos, plus the end motion mode
 * and an object id for REMOVE_CARRYING.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_RemoveCarrying : Coop_Model_Base
{
    public Vector3 carryableObjectPos;
    public Vector3 CarryableObjectPos { get { return carryableObjectPos; } set { carryableObjectPos = value; } }
    public CharacterStatusCarrying.EndMotionMode endMotionMode;
    public int objectId;

    public Coop_Model_RemoveCarrying()
    {
        packet_type = PACKET_TYPE.REMOVE_CARRYING;
    }
}
