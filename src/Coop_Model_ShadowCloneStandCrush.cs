/*
 * Carries a Type, with Crush at 0 and therefore the default, plus a body id, a combo number, a
 * special attack id and a guard motion id.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_ShadowCloneStandCrush : Coop_Model_Base
{
    public enum Type
    {
        Crush,
        Attack,
        Guard,
    }

    public Type type;
    public int bodyId;
    public int comboNum;
    public int specialAttackId;
    public int guardMotionId;

    public Coop_Model_ShadowCloneStandCrush()
    {
        packet_type = PACKET_TYPE.SHADOW_CLONE_STAND_CRUSH;
    }
}
