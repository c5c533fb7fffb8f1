/*
 * Carries the same values as an SP damage packet plus a slot number, opsn, wrapped by
 * oldPlayerSlotNo. The three-argument constructor sets the reserves flag and the slot after
 * copying value, font flag and target type. ConvertToSpDamageData rebuilds SpDamageData from
 * value, font flag and target type with a zero position. It does not copy the reserves flag or the
 * slot number.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_SpDistribute : Coop_Model_Base
{
    public int DamageValue
    {
        get { return dv; }
        set { dv = value; }
    }
    public int dv;

    public bool IsDrawFont
    {
        get { return idf; }
        set { idf = value; }
    }
    public bool idf;

    public Refer.AttackTarget TargetType
    {
        get { return (Refer.AttackTarget)tt; }
        set { tt = (int)value; }
    }
    /// <summary>
    /// Holds the AttackTarget enum as its int value; TargetType casts in both directions.
    /// </summary>
    public int tt;

    public bool DamageReserves
    {
        get { return dr; }
        set { dr = value; }
    }
    public bool dr;

    public int oldPlayerSlotNo
    {
        get { return opsn; }
        set { opsn = value; }
    }
    public int opsn;

    public Coop_Model_SpDistribute()
    {
        packet_type = PACKET_TYPE.SP_DISTRIBUTE;
    }
    public Coop_Model_SpDistribute(SpDamageData spDamageData) : this()
    {
        DamageValue = spDamageData.DamageValue;
        IsDrawFont = spDamageData.IsDrawFont;
        TargetType = spDamageData.TargetType;
    }
    public Coop_Model_SpDistribute(SpDamageData spDamageData, bool healReserves, int slotNo) : this(spDamageData)
    {
        DamageReserves = healReserves;
        oldPlayerSlotNo = slotNo;
    }

    public SpDamageData ConvertToSpDamageData()
    {
        var data = new SpDamageData(DamageValue, IsDrawFont, TargetType, default(Vector3));
        return data;
    }
}
