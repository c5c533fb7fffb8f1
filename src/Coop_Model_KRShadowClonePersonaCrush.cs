/*
 * Carries a Type value, attack and effect history data, and a bodyId that starts at -1. None is 0,
 * so an unset type reads as None.
 */
using System;

[Serializable]
public class Coop_Model_KRShadowClonePersonaCrush : Coop_Model_Base
{
    public enum Type
    {
        None = 0,
        Crush,
        Attack,
        Effect,
    }

    public Type type;
    public KRShadowClonePersona.AttackHistoryData attack;
    public KRShadowClonePersona.EffectHistoryData effect;

    public int bodyId = -1;

    public Coop_Model_KRShadowClonePersonaCrush()
    {
        packet_type = PACKET_TYPE.KR_SHADOW_CLONE_PERSONA_CRUSH;
    }
}
