/*
 * Tracks an integer gauge from 0 up to a maximum, which defaults to 1000, in one of two modes. In
 * Default mode the gauge changes only through AddGaugeVal, SetGaugeValMax and SetGaugeValByRate.
 * StartDecreaseGauge switches to Decrease mode and clears IsEnableUpdateGaugeVal; Update then
 * drains the gauge linearly over the given seconds, using the 3D delta time. When the drain ends,
 * ResetGauge zeroes the gauge, returns to Default, re-enables updates and fires onResetGauge.
 * GetAddGaugeRate works out a gain multiplier from an attacker's buff status and passive
 * conditions.
 */
using System;
using UnityEngine;

/// <summary>
/// ジャンヌ用 バーストスキルゲージ更新クラス
/// </summary>
public class BurstSkillGaugeController
{
    /// <summary>
    /// 現在ゲージ量
    /// </summary>
    private int currentGaugeVal = 0;
    /// <summary>
    /// 現在ゲージの状態
    /// </summary>
    private Mode currentMode = Mode.Default;

    /// <summary>
    /// ゲージ量を更新して良いか
    /// </summary>
    public bool IsEnableUpdateGaugeVal = false;
    /// <summary>
    /// ゲージリセットされた時のイベント
    /// </summary>
    public Action onResetGauge = null;

    /// <summary>
    /// 現在の数値
    /// </summary>
    private float currentTime;
    /// <summary>
    /// ゲージを減らしていく時間
    /// </summary>
    private float decreaseTime;
    /// <summary>
    /// 最大ゲージ量
    /// </summary>
    private int maxGaugeVal = 1000;

    /// <summary>
    /// Example: a gauge of 250 out of 1000 gives 0.25.
    /// </summary>
    public float CurrentPercent { get { return this.currentGaugeVal / (float)this.maxGaugeVal; } }
    /// <summary>
    /// True once the gauge reaches its maximum.
    /// </summary>
    public bool CanPlay { get { return this.currentGaugeVal >= this.maxGaugeVal; } }

    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setup(int initMaxGaugeVal)
    {
        // The gauge is zeroed before the new maximum is set, so a smaller maximum cannot leave the
        // gauge above it.
        this.ResetGauge();
        this.maxGaugeVal = initMaxGaugeVal;
    }

    /// <summary>
    /// ゲージリセット
    /// </summary>
    public void ResetGauge()
    {
        this.currentGaugeVal = 0;
        this.currentMode = Mode.Default;
        this.IsEnableUpdateGaugeVal = true;

        if(this.onResetGauge != null)
        {
            this.onResetGauge();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        var mode = this.currentMode;
        switch (mode)
        {
            case Mode.Default:
                {
                    break;
                }
            case Mode.Decrease:
                {
                    // ゲージを減らす
                    this.currentTime -= Singleton<TimeManager>.I.DeltaTime3D;
                    // The rate is remaining time over total time, clamped to 0 to 1. Example: with
                    // decreaseTime 5 and 2 seconds left, the rate is 0.4, so a maximum of 1000
                    // shows 400.
                    this.SetGaugeValByRate(Mathf.Clamp01(this.currentTime / this.decreaseTime));
                    //ゲージ0でリセット
                    if (this.currentTime <= 0)
                    {
                        // The reset fires onResetGauge and returns the mode to Default, which ends
                        // the drain.
                        this.ResetGauge();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 引数の数値でゲージに加算
    /// </summary>
    /// <param name="addCurrentVal"></param>
    public void AddGaugeVal(int addCurrentVal)
    {
        this.currentGaugeVal += addCurrentVal;
        // The clamp keeps additions and subtractions within 0 and the maximum.
        this.currentGaugeVal = Mathf.Clamp(this.currentGaugeVal, 0, this.maxGaugeVal);
    }

    /// <summary>
    /// ゲージ最大値に変更する
    /// </summary>
    public void SetGaugeValMax()
    {
        this.currentGaugeVal = this.maxGaugeVal;
    }

    /// <summary>
    /// ゲージを割合を引数にして決める
    /// </summary>
    /// <param name="rate"></param>
    public void SetGaugeValByRate(float rate)
    {
        // CeilToInt rounds up. Example: a rate of 0.0001 with a maximum of 1000 gives 1, so the
        // gauge stays nonzero until the rate is exactly 0.
        this.currentGaugeVal = Mathf.CeilToInt(this.maxGaugeVal * rate);
    }

    /// <summary>
    /// ゲージ減らしていいか
    /// </summary>
    /// <returns></returns>
    public bool IsEnableDecreaseGauge()
    {
        return this.currentGaugeVal > 0;
    }

    /// <summary>
    /// ゲージ上昇率取得
    /// </summary>
    public float GetAddGaugeRate(Player attackerCharacter)
    {
        //割合上昇系の取得
        var ret = 1.0f;

        // With a null attacker the rate stays at 1.0.
        var status = attackerCharacter == null ? null : attackerCharacter.GetStatus(Refer.Status.BerserkGaugeUpBuff);
        if (status != null && status.hit != null)
        {
            // num0 is a percentage: a value of 50 adds 0.5, giving a rate of 1.5.
            ret += status.hit.num0 / 100.0f;
        }

        // パッシブスキルによるゲージ取得UP
        if (attackerCharacter == null)
        {
            return ret;
        }
        var conditions = attackerCharacter.passiveSkillStatusRateConditions;
        for (var i = 0; i < Util.Size(conditions); ++i)
        {
            var cond = conditions[i];
            if (cond.IsEffective(attackerCharacter))
            {
                // Passive bonuses add to the rate. Example: a buff of 50 and one passive of 0.2
                // give 1.7.
                ret += cond.burstGaugeGainRate;
            }
        }

        return ret;
    }

    /// <summary>
    /// ゲージ状態を待機状態にする
    /// </summary>
    public void SetDefault()
    {
        this.currentMode = Mode.Default;
        // Stops a drain without touching the value, so the gauge stays wherever it stood.
        this.IsEnableUpdateGaugeVal = true;
    }

    /// <summary>
    /// ゲージを時間とともに減らす
    /// </summary>
    public void StartDecreaseGauge(float time)
    {
        this.currentTime = time;
        this.decreaseTime = time;
        this.currentMode = Mode.Decrease;

        // Updates are disabled during the drain; only ResetGauge or SetDefault turn them back on.
        this.IsEnableUpdateGaugeVal = false;

        // A zero or negative time resets at once, so Update never divides by a zero decreaseTime.
        if (this.decreaseTime <= 0)
        {
            this.ResetGauge();
        }
    }

    public enum Mode
    {
        Default,
        Decrease,
    }
}
