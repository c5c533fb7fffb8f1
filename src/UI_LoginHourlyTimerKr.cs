/*
 * Each frame reads the player's login-slot status. When the remaining time is zero or less, it
 * shows a ready state: the on sprite, a pulsing light and "GET!". Otherwise it shows a waiting
 * state with the formatted remaining time. When the status reports IsReseted, Reset is called on
 * it after the UI update.
 */
using UnityEngine;
using System;

public class UI_LoginHourlyTimerKr : MonoBehaviour
{

    private static readonly Color ITWEEN_COLOR_FROM_KR = new Color(1f, 1f, 1f, 0.8f);
    private static readonly Color ITWEEN_COLOR_TO_KR = new Color(1f, 1f, 1f, 0f);

    public UISprite m_OnSprite;
    public UISprite m_OffSprite;
    public UITexture m_Light;
    public UILabel m_Timer;

    void Update()
    {
        LoginSlotDataKr loginSlotDataKr = Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr;

        // Both updates get the same TimeSpan, so the sprites and the text agree within a frame.
        TimeSpan remainingTime = loginSlotDataKr.RemainTimeSpan;
        UpdateUI(remainingTime);
        UpdateTimer(remainingTime);
        if (loginSlotDataKr.IsReseted)
        {
            // 0시가 넘으면 初期化されるので
            Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr.Reset();
        }
    }
        
    /// <summary>
    /// 残り時間を更新します
    /// </summary>
    /// <param name="remainingTime"></param>
    void UpdateTimer(TimeSpan remainingTime)
    {
        string timerText = string.Empty;
        if (remainingTime.Ticks <= 0)
        {
            timerText = "GET!";
        }
        else 
        {
            timerText = LoginSlotDataKr.GetRemainTimeTxt(remainingTime);
        }

        // The label is assigned only when the text changes, avoiding a relabel every frame.
        if (m_Timer.text != timerText)
        {
            m_Timer.text = timerText;   
        }

    }

    /// <summary>
    /// 画像状態を更新します
    /// </summary>
    /// <param name="remainingTime">Remaining time.</param>
    void UpdateUI(TimeSpan remainingTime)
    {
        if (remainingTime.Ticks <= 0)
        {
            // Checked before the light is activated below, so the badge refresh runs on the frame
            // the ready state begins, not on every frame.
            if (m_Light.gameObject.activeSelf == false)
            {
                // 光っていない時だけバッヂ更新
                if (Singleton<OutGameManager>.IsValid () && Singleton<OutGameManager>.I.Menu != null)
                {
                    Singleton<OutGameManager>.I.Menu.UpdateCommonMenuBadgeKr();
                }
            }
            // The tween is added once, then reconfigured on each ready frame to ping-pong the
            // light between 0.8 and 0 alpha with a duration of 1 second.
            TweenColor tc = m_Light.GetComponent<TweenColor>();
            if(tc == null)
            {
                tc = m_Light.gameObject.AddComponent<TweenColor>();
            }

            tc.style         = UITweener.Style.PingPong;
            tc.duration      = 1.0f;
            tc.from          = ITWEEN_COLOR_FROM_KR;
            tc.to            = ITWEEN_COLOR_TO_KR;

            KR_SetActive(m_OnSprite.gameObject, true);
            KR_SetActive(m_OffSprite.gameObject, false);
            KR_SetActive(m_Light.gameObject, true);
        }
        else
        {
            KR_SetActive(m_OnSprite.gameObject, false);
            KR_SetActive(m_OffSprite.gameObject, true);
            KR_SetActive(m_Light.gameObject, false);
        }
    }

    /// <summary>
    /// Calls SetActive only when the active state actually differs.
    /// </summary>
    private void KR_SetActive(GameObject obj, bool flg)
    {
        if (obj.activeSelf != flg)
        {
            obj.SetActive(flg);   
        }
    }
}
