/*
 * Converts SpDamageData to a flat form and back. The SpDamageData constructor copies the damage
 * value, the font flag and the target type, and the second constructor also sets DamageReserves.
 * ConvertToSpDamageData rebuilds SpDamageData from the first three values, using a zero Vector3 as
 * the position because no position is carried.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_SpDamage : Coop_Model_Base {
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

    /// <summary>
    /// The enum is stored as an int in tt; the getter casts it back, so tt 0 reads as the
    /// AttackTarget member with value 0.
    /// </summary>
    public Refer.AttackTarget TargetType
    {
        get { return (Refer.AttackTarget)tt; }
        set { tt = (int)value; }
    }
    public int tt;

    public bool DamageReserves
    {
        get { return dr; }
        set { dr = value; }
    }
    public bool dr;

    public Coop_Model_SpDamage()
    {
        packet_type = PACKET_TYPE.SP_DAMAGE;
    }
    public Coop_Model_SpDamage(SpDamageData spDamageData) : this()
    {
        DamageValue = spDamageData.DamageValue;
        IsDrawFont = spDamageData.IsDrawFont;
        TargetType = spDamageData.TargetType;
    }
    public Coop_Model_SpDamage(SpDamageData spDamageData, bool healReserves) : this(spDamageData)
    {
        DamageReserves = healReserves;
    }

    public SpDamageData ConvertToSpDamageData()
    {
        var data = new SpDamageData(DamageValue, IsDrawFont, TargetType, default(Vector3));
        return data;
    }
}
