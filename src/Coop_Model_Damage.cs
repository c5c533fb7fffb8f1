/*
 * Packs a DamageData into flat serializable fields and unpacks it again. The DamageData
 * constructor copies the attacker position, distance, killer boost rate and hit object name into
 * fields. It writes every numeric or enum value into vals at its DamageValueType index, and ORs
 * one bit into flags for each true boolean. ConvertToDamageData reverses the packing: it reads
 * vals and flags back, casts ints to their enum types, turns the attacker id back into a
 * StageObject through StageManager, and hands everything to DamageData.Setup. The attacker
 * therefore travels as a stage object id, not as a reference.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_Damage : Coop_Model_Base
{
    /// <summary>
    /// Index names for vals. Values run from 0 (AttackerObjectId) to 25 (GuardStgObjId), and Max,
    /// 26, is the array length. A new value goes before Max and needs both a write in the
    /// constructor and an argument in ConvertToDamageData. Inserting a member in the middle shifts
    /// every later index, so the packing and the unpacking must agree on the same order.
    /// </summary>
    private enum DamageValueType
    {
        AttackerObjectId           = 0,
        AttackSkillId,
        DrainAttackSkillId,
        RaceKillerGroupId,
        RaceKillerSecondGroupId,
        HitId,
        DamageValue,
        Element,
        ElementDamageValue,
        HitEfficacy,
        HitEffect,
        HitSE,
        HitNum,
        FontColorType,
        ShieldValue,
        ChainCount,
        BlockType,
        AttackerWeaponAttribute,
        LimitDamageValue,
        LimitDamageUpRate,
        HpRateDamage,
        ElementAbsorptValue,
        WeakResistType,
        ShieldTotalDamage,
        ShieldLevel,
        GuardStgObjId,
        Max
    }

    /// <summary>
    /// Bit positions for flags: the 24 members after None use bits 0 to 23, which leaves room in
    /// the int up to bit 30 before the sign bit. Each flag must be a single unused bit, because
    /// values are combined with OR and tested with AND. For example, a critical back attack stores
    /// 1 | 16 = 17.
    /// </summary>
    private enum DamageFlagType
    {
        None                 = 0,
        IsCritical           = 1 << 0,
        IsGuard              = 1 << 1,
        IsProjectileWeapon   = 1 << 2,
        IsBow                = 1 << 3,
        IsBackAttack         = 1 << 4,
        IsSlipDamage         = 1 << 5,
        IsDestruct           = 1 << 6,
        IsForcedCutSpAdd     = 1 << 7,
        IsInstantDeath       = 1 << 8,
        IsShield             = 1 << 9,
        IsJustGurd           = 1 << 10,
        IsShieldBreak        = 1 << 11,
        IsBarrier            = 1 << 12,
        IsIgnoreDamage       = 1 << 13,
        IsLongRange          = 1 << 14,
        IsDistanceAttenator  = 1 << 15,
        IsChanging           = 1 << 16,
        IsAbsoluteDamage     = 1 << 17,
        IsParry              = 1 << 18,
        IsInvalidNormalDamage = 1 << 19,
        IsRollOver             = 1 << 20,
        IsHpRateDamage         = 1 << 21,
        IsFixDamage            = 1 << 22,
        IsFixDamageBarrier     = 1 << 23,
    }
    /// <summary>
    /// The floats, the vector and the string are kept as separate fields because vals holds only
    /// ints.
    /// </summary>
    public Vector3  AttackerPosition;
    public float    Distance;
    public float    KillerBoostRate;
    public string   HitObjName;
    /// <summary>
    /// Indexed by DamageValueType. It is null after the parameterless constructor, so
    /// ConvertToDamageData needs vals assigned with at least Max entries first.
    /// </summary>
    public int[]    vals;
    /// <summary>
    /// Bit mask of DamageFlagType values; 0 means every flag is false.
    /// </summary>
    public int      flags;

    /// <summary>
    /// Sets only the packet type; vals and flags stay at their defaults until a caller fills them.
    /// </summary>
    public Coop_Model_Damage()
    {
        packet_type       = PACKET_TYPE.DAMAGE;
    }
    public Coop_Model_Damage( DamageData damage )
    {
        packet_type           = PACKET_TYPE.DAMAGE;
        AttackerPosition      = damage.AttackerPosition;
        HitObjName            = damage.HitObjName;
        Distance              = damage.Distance;
        KillerBoostRate       = damage.KillerBoostRate;

        // Sized by Max so that each DamageValueType index is in range; every index is written
        // below.
        vals = new int[(int)DamageValueType.Max];

        vals[(int)DamageValueType.DamageValue]              =  damage.DamageValue;
        // Enums are stored as their int value and cast back to the same enum type in
        // ConvertToDamageData.
        vals[(int)DamageValueType.Element]                  =  (int)damage.Element;
        vals[(int)DamageValueType.ElementDamageValue]       =  damage.ElementDamageValue;
        // The attacker object becomes its stage object id; ConvertToDamageData resolves the id
        // back with GetStageObject on the receiving side.
        vals[(int)DamageValueType.AttackerObjectId]         = Singleton<StageManager>.I.GetStageObjectId(damage.Attacker);
        vals[(int)DamageValueType.AttackSkillId]            = damage.SkillId;
        vals[(int)DamageValueType.DrainAttackSkillId]       = damage.DrainSkillId;
        vals[(int)DamageValueType.HitEfficacy]              = (int)damage.HitEfficacy;
        vals[(int)DamageValueType.HitEffect]                = damage.HitEffect;
        vals[(int)DamageValueType.HitId]                    = damage.HitId;
        vals[(int)DamageValueType.HitSE]                    = (int)damage.HitSE;
        vals[(int)DamageValueType.HitNum]                   = damage.HitNum;
        vals[(int)DamageValueType.FontColorType]            = (int)damage.FontColorType;
        vals[(int)DamageValueType.ShieldValue]              = damage.ShieldValue;
        vals[(int)DamageValueType.RaceKillerGroupId]        = damage.RaceKillerGroupId;
        vals[(int)DamageValueType.RaceKillerSecondGroupId]  = damage.RaceKillerSecondGroupId;
        vals[(int)DamageValueType.ChainCount]               = damage.ChainCount;
        // Only the Type member of BlockType is kept, and ConvertToDamageData casts it back to
        // Refer.BlockType.
        vals[(int)DamageValueType.BlockType]                = (int)damage.BlockType.Type;
        vals[(int)DamageValueType.AttackerWeaponAttribute]  = (int)damage.AttackerWeaponAttribute;
        vals[(int)DamageValueType.LimitDamageValue]         = damage.LimitDamageValue;
        vals[(int)DamageValueType.LimitDamageUpRate]        = damage.LimitDamageUpRate;
        vals[(int)DamageValueType.HpRateDamage]             = damage.HpRateDamageValue;
        vals[(int)DamageValueType.ElementAbsorptValue]      = damage.ElementAbsorptValue;
        vals[(int)DamageValueType.WeakResistType]           = (int)damage.WeakResist;
        vals[(int)DamageValueType.ShieldTotalDamage]        = damage.ShieldTotalDamage;
        vals[(int)DamageValueType.ShieldLevel]              = damage.ShieldLevel;
        vals[(int)DamageValueType.GuardStgObjId]            = damage.GuardStgObjId;

        // Each true boolean sets its own bit with OR, and a false one leaves the bit at 0, the
        // value flags starts with.
        if(damage.IsCritical)                   { flags |= (int)DamageFlagType.IsCritical;}
        if(damage.IsCritical)                   { flags |= (int)DamageFlagType.IsCritical;}
        if(damage.IsGuard)                      { flags |= (int)DamageFlagType.IsGuard;}
        if(damage.IsProjectileWeapon)           { flags |= (int)DamageFlagType.IsProjectileWeapon;}
        if(damage.IsBow)                        { flags |= (int)DamageFlagType.IsBow;}
        if(damage.IsBackAttack)                 { flags |= (int)DamageFlagType.IsBackAttack;}
        if(damage.IsSlipDamage)                 { flags |= (int)DamageFlagType.IsSlipDamage;}
        if(damage.IsDestruct)                   { flags |= (int)DamageFlagType.IsDestruct;}
        if(damage.IsForcedCutSpAdd)             { flags |= (int)DamageFlagType.IsForcedCutSpAdd;}
        if(damage.IsInstantDeath)               { flags |= (int)DamageFlagType.IsInstantDeath;}
        if(damage.IsShield)                     { flags |= (int)DamageFlagType.IsShield;}
        if(damage.IsJustGurd)                   { flags |= (int)DamageFlagType.IsJustGurd;}
        if(damage.IsShieldBreak)                { flags |= (int)DamageFlagType.IsShieldBreak;}
        if(damage.IsBarrier)                    { flags |= (int)DamageFlagType.IsBarrier;}
        if(damage.IsIgnoreDamage)               { flags |= (int)DamageFlagType.IsIgnoreDamage;}
        if(damage.IsLongRange)                  { flags |= (int)DamageFlagType.IsLongRange;}
        if(damage.IsDistanceAttenator)          { flags |= (int)DamageFlagType.IsDistanceAttenator;}
        if(damage.IsChanging)                   { flags |= (int)DamageFlagType.IsChanging;}
        if(damage.IsAbsoluteDamage)             { flags |= (int)DamageFlagType.IsAbsoluteDamage;}
        if(damage.IsParry)                      { flags |= (int)DamageFlagType.IsParry;}
        if(damage.IsInvalidNormalDamage)        { flags |= (int)DamageFlagType.IsInvalidNormalDamage;}
        if(damage.IsRollOver)                   { flags |= (int)DamageFlagType.IsRollOver;}
        if(damage.IsHpRateDamage)               { flags |= (int)DamageFlagType.IsHpRateDamage;}
        if(damage.IsFixDamage)                  { flags |= (int)DamageFlagType.IsFixDamage;}
        if(damage.IsFixDamageBarrier)           { flags |= (int)DamageFlagType.IsFixDamageBarrier;}
    }

    /// <summary>
    /// Rebuilds a DamageData from vals and flags. Setup takes its arguments by position, so their
    /// order follows Setup's parameter list, not the enum order; GuardStgObjId, for instance, comes
    /// right after HitSE. Each flag is decoded by masking. With flags 17, 17 &amp; IsBackAttack
    /// (16) is 16, which is nonzero, so the back attack argument is true, while 17 &amp; IsGuard
    /// (2) is 0, so that argument is false.
    /// </summary>
    public DamageData ConvertToDamageData(StageObject receivedDefencer)
    {
        DamageData damage = new DamageData();
        damage.Setup
        (
            vals[(int)DamageValueType.DamageValue]                 ,
            (Refer.ElementType)vals[(int)DamageValueType.Element]                     ,
            vals[(int)DamageValueType.ElementDamageValue]                  ,
            AttackerPosition                ,
            Singleton<StageManager>.I.GetStageObject(vals[(int)DamageValueType.AttackerObjectId]),
            vals[(int)DamageValueType.AttackSkillId],
            vals[(int)DamageValueType.DrainAttackSkillId],
            HitObjName                      ,
            (DamageData.Efficacy)vals[(int)DamageValueType.HitEfficacy]               ,
            vals[(int)DamageValueType.HitEffect]                    ,
            vals[(int)DamageValueType.HitId]                        ,
            (SoundManager.SE)vals[(int)DamageValueType.HitSE]                        ,
            vals[(int)DamageValueType.GuardStgObjId]                           ,
            (flags & (int)DamageFlagType.IsCritical)          != 0,
            (flags & (int)DamageFlagType.IsGuard)             != 0,
            (flags & (int)DamageFlagType.IsProjectileWeapon)  != 0,
            (flags & (int)DamageFlagType.IsBow)               != 0,
            (flags & (int)DamageFlagType.IsBackAttack)        != 0,
            (flags & (int)DamageFlagType.IsSlipDamage)        != 0,
            (flags & (int)DamageFlagType.IsDestruct)          != 0,
            (flags & (int)DamageFlagType.IsForcedCutSpAdd)    != 0,
            vals[(int)DamageValueType.HitNum],
            (flags & (int)DamageFlagType.IsInstantDeath)      != 0,
            (DamageFontBase.ColorType)vals[(int)DamageValueType.FontColorType],
            Distance,
            (flags & (int)DamageFlagType.IsShield)            != 0,
            (flags & (int)DamageFlagType.IsJustGurd)          != 0,
            (flags & (int)DamageFlagType.IsShieldBreak)       != 0,
            vals[(int)DamageValueType.ShieldValue],
            vals[(int)DamageValueType.ShieldTotalDamage],
            vals[(int)DamageValueType.ShieldLevel],
            (flags & (int)DamageFlagType.IsBarrier)           != 0,
            (flags & (int)DamageFlagType.IsIgnoreDamage)      != 0,
            (flags & (int)DamageFlagType.IsLongRange)         != 0,
            (flags & (int)DamageFlagType.IsDistanceAttenator) != 0,
            vals[(int)DamageValueType.RaceKillerGroupId],
            vals[(int)DamageValueType.RaceKillerSecondGroupId],
            (flags & (int)DamageFlagType.IsChanging)          != 0,
            (flags & (int)DamageFlagType.IsAbsoluteDamage)    != 0,
            (flags & (int)DamageFlagType.IsFixDamage) != 0,
            (flags & (int)DamageFlagType.IsFixDamageBarrier) != 0,
            KillerBoostRate,
            vals[(int)DamageValueType.ChainCount],
            (Refer.BlockType)vals[(int)DamageValueType.BlockType],
            (flags & (int)DamageFlagType.IsParry) != 0,
            (Refer.WeaponAttribute)vals[(int)DamageValueType.AttackerWeaponAttribute],
            (flags & (int)DamageFlagType.IsInvalidNormalDamage) != 0,
            (flags & (int)DamageFlagType.IsRollOver) != 0,
            vals[(int)DamageValueType.LimitDamageValue],
            vals[(int)DamageValueType.LimitDamageUpRate],
            vals[(int)DamageValueType.HpRateDamage],
            (flags & (int)DamageFlagType.IsHpRateDamage) != 0,
            vals[(int)DamageValueType.ElementAbsorptValue],
            vals[(int)DamageValueType.WeakResistType]
        );
        // The defender is not part of the packet: the receiver passes it in, and it is attached
        // after Setup.
        damage.ReceivedDefencer = receivedDefencer;

        return damage;
    }
}
