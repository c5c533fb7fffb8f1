/*
 * Models the login slot response: LoginSlotKrModel.result holds a description, the won slot item
 * and a LoginSlotDataKr status, and LoginSlotKrSendParam carries the slot id to send.
 * LoginSlotDataKr derives its usable and reset states by passing avaiableAt or resetAt, as
 * strings, to GlobalDataManager's m_TimerKr and checking whether the remaining time has run out.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// ログインスロットモデル
/// </summary>
public class LoginSlotKrModel : BaseModel {

    public Param result = new Param();
    public static string URL = "ajax/korea/loginslot";

    /// <summary>
    /// リザルト
    /// </summary>
    [System.Serializable]
    public class Param
    {
        public string desc = string.Empty;

        public LoginStampModel.LoginStampInfo slotItem = new LoginStampModel.LoginStampInfo();

        public LoginSlotDataKr slotStatus = new LoginSlotDataKr();
    }
}

/// <summary>
/// URLパラメータ送信
/// </summary>
public class LoginSlotKrSendParam
{
    public int sId = -1;
}

public class LoginSlotDataKr
{
    public int stkr;
    public int slotId = -1;
    public int avaiableAt = int.MaxValue;
    public List<int> certainSum = new List<int>();
    /// <summary>
    /// スロットが再び回誌用になるまでの時間テキスト
    /// </summary>
    public string waitTimeTxt = string.Empty;
    public int resetAt = int.MaxValue;

    /// <summary>
    /// 解禁までの時間
    /// </summary>
    public TimeSpan RemainTimeSpan
    {
        get
        {
            return Singleton<GlobalDataManager>.I.m_TimerKr.GetRemainingTime(avaiableAt.ToString());
        }
    }

    /// <summary>
    /// スロットを回すことができるか
    /// </summary>
    public bool IsUsable
    {
        get
        {
            // Zero or negative remaining time means the wait is over, so the slot can be spun.
            if(RemainTimeSpan.Ticks <= 0) { return true; }
            return false;
        }
    }

    /// <summary>
    /// リセットされてるか
    /// </summary>
    public bool IsReseted
    {
        get
        {
            if(Singleton<GlobalDataManager>.I.m_TimerKr.GetRemainingTime(resetAt.ToString()).Ticks <= 0) { return true; }
            return false;
        }
    }

    /// <summary>
    /// 再オープン
    /// </summary>
    public void Reset()
    {
        slotId = 1;
        // Must run before resetAt is overwritten: the old reset time becomes the next available
        // time, and resetAt then goes back to int.MaxValue.
        avaiableAt = resetAt;
        resetAt = int.MaxValue;
    }

    /// <summary>
    /// スロットが使えるようになるまでの残り時間を文字列で取得
    /// </summary>
    /// <returns></returns>
    public static string GetRemainTimeTxt(TimeSpan remainingTime)
    {
        if(remainingTime.Ticks <= 0) { return "0:00:00"; }
        // Uses only the Hours component, so whole days are not shown. For example, 5025 seconds
        // gives "1:23:45".
        return string.Format("{0:D1}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
    }
}
