/*
 * A state packet holding a list of target enemy ids; the list starts empty, so callers can add to
 * it without a null check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Coop_Model_ForceTargetComponent : Coop_Model_StatePacket
{
    public List<int> targetEnemyIds = new List<int>();

    public Coop_Model_ForceTargetComponent()
    {
        packet_type = PACKET_TYPE.FORCE_TARGET_COMPONENT;
    }
}
