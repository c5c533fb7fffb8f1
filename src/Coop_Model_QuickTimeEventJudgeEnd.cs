/*
 * Reports one judgement result: its qteType, its qteId and whether it succeeded.
 */
using UnityEngine;
using System;

[Serializable]
public class Coop_Model_QuickTimeEventJudgeEnd : Coop_Model_Base
{
    public int qteType;
    public int qteId;
    public bool isSuccess;

    public Coop_Model_QuickTimeEventJudgeEnd()
    {
        packet_type = PACKET_TYPE.QTE_JUDGE_END;
    }
}
