/*
 * Carries qteType, qteId and an updateNum count under the QTE_JUDGE_UPDATE packet type.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_QuickTimeEventJudgeUpdate : Coop_Model_Base
{
    public int qteType;
    public int qteId;
    public int updateNum;

    public Coop_Model_QuickTimeEventJudgeUpdate()
    {
        packet_type = PACKET_TYPE.QTE_JUDGE_UPDATE;
    }
}
