/*
 * Holds a position and a direction value for the POSITION packet.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_Position : Coop_Model_Base
{
    public Vector3 position;
    public float direction;

    public Coop_Model_Position()
    {
        packet_type = PACKET_TYPE.POSITION;
    }
}
