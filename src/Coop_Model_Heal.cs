/*
 * Converts HealData to a flat form and back. The HealData constructor copies the value and flags,
 * and stores the hit data as an attack id and an order index, or as -1 and -1 when there is none.
 * It stores the healer as its name only. ConvertToHealData finds the healer again by name among
 * InGameManager's players and looks the hit data up again in AttackTable.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_Heal : Coop_Model_Base {

    public int              HealValue
    {
        get { return hv; }
        set { hv = value; }
    }
    public int hv;

    public bool             IsDrawFont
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
    public int tt;

    public bool             HealReserves
    {
        get { return hr; }
        set { hr = value; }
    }
    public bool hr;

    public bool             ForceHeal
    {
        get { return fh; }
        set { fh = value; }
    }
    public bool fh;

    public bool             OverFlow
    {
        get { return of; }
        set { of = value; }
    }
    public bool of;

    public int              AttackId
    {
        get { return aid; }
        set { aid = value; }
    }
    public int aid;

    public int              OrderNo
    {
        get { return ono; }
        set { ono = value; }
    }
    public int ono;

    public string HealerName
    {
        get { return hName; }
        set { hName = value; }
    }
    public string hName;

    /// <summary>
    /// Carries HealData.isStopRecoveryLimiter; unlike the other fields, it has no property wrapper.
    /// </summary>
    public bool iSRL;

    public Coop_Model_Heal()
    {
        packet_type = PACKET_TYPE.HEAL;
    }
    public Coop_Model_Heal(HealData heal) : this()
    {
        HealValue = heal.HealValue;
        IsDrawFont = heal.IsDrawFont;
        TargetType = heal.TargetType;
        ForceHeal = heal.IsForceHeal;
        OverFlow = heal.IsOverFlowHeal;
        iSRL = heal.isStopRecoveryLimiter;

        if (heal.HitData != null)
        {
            aid = heal.HitData.attackId;
            ono = heal.HitData.orderId;
        }
        else
        {
            // -1 marks missing hit data: ConvertToHealData looks up hit data only when AttackId is
            // above 0 and OrderNo is at least 0.
            aid = -1;
            ono = -1;
        }

        // When no healer is given, hName stays null.
        if (heal.Healer != null) hName = heal.Healer.name;
    }
    public Coop_Model_Heal(HealData heal, bool healReserves) : this(heal)
    {
        HealReserves = healReserves;
    }

    public HealData ConvertToHealData()
    {
        StageObject healer = null;
        if (Singleton<InGameManager>.IsValid())
        {
            // Scans every non-null player and keeps the last one whose name equals hName. If
            // InGameManager is not valid or no name matches, healer stays null.
            for (int i = 0, cnt = Singleton<InGameManager>.I.players.Length; i < cnt; i++)
            {
                var player = Singleton<InGameManager>.I.players[i];
                if (player == null) continue;

                if (player.name == hName)
                {
                    healer = player;
                }
            }
        }

        var data = new HealData(HealValue, IsDrawFont, healer, TargetType, ForceHeal, OverFlow, true);
        data.isStopRecoveryLimiter = iSRL;
        if (AttackId > 0 && OrderNo >= 0)
        {
            var attackData = AttackTable.Datas[AttackId];
            // The hit data is taken only when the attack entry exists and OrderNo is a valid
            // index; for example, OrderNo 2 needs at least 3 hit datas.
            if (attackData != null && attackData.hitDatas.Count > OrderNo)
            {
                data.HitData = attackData.hitDatas[OrderNo];
            }
        }

        return data;
    }
}
