/*
 * Menu button showing the countdown to the next login slot reward, polled every frame from the
 * player's login slot status. When no time remains it shows the open sprite, a pulsing light tween
 * and "GET!"; otherwise it shows the closed sprite and the formatted remaining time. After
 * updating the display, if the slot reports IsReseted, the status's Reset is called.
 */
using UnityEngine;

/// <summary>
/// UI_AreaMenuButtonLoginBonusKr
/// </summary>
public class UI_AreaMenuButtonLoginBonusKr : UI_AreaMenuButton
{
	[SerializeField] private UISprite m_OpenSprite;
	[SerializeField] private UISprite m_CloseSprite;
	[SerializeField] private UITexture m_LightObject;
	[SerializeField] private UILabel m_TimerLabel;

	/// <summary>
	/// The light tween runs between white at 0.8 alpha and fully transparent white.
	/// </summary>
	private static readonly Color ITWEEN_COLOR_FROM_KR = new Color(1.0f, 1.0f, 1.0f, 0.8f);
	private static readonly Color ITWEEN_COLOR_TO_KR = new Color(1.0f, 1.0f, 1.0f, 0.0f);

	void Update()
	{
		LoginSlotDataKr slotData = Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr;
		System.TimeSpan remainingTime = slotData.RemainTimeSpan;
		UpdateUI(remainingTime);
		UpdateTimer(remainingTime);

		if (slotData.IsReseted)
		{
			Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr.Reset();
		}
	}

	private void UpdateUI(System.TimeSpan remainingTime)
	{
		// Zero or negative remaining ticks counts as the reward being ready.
		if (remainingTime.Ticks <= 0)
		{
			//演出ライトをオンにする際、Update前だった場合、上書きされて見えなくなる為、アプデ直後にアプデする
			if (!this.m_LightObject.gameObject.activeSelf && Singleton<OutGameManager>.IsValid() && Singleton<OutGameManager>.I.Menu != null)
			{
				Singleton<OutGameManager>.I.Menu.UpdateCommonMenuBadgeKr();
			}

			// An existing TweenColor is reused and only added when absent; its settings are
			// reassigned on every frame the reward is ready.
			var tweenColor = this.m_LightObject.GetComponent<TweenColor>();
			if (tweenColor == null)
			{
				tweenColor = this.m_LightObject.gameObject.AddComponent<TweenColor>();
			}
			tweenColor.style = UITweener.Style.PingPong;
			tweenColor.duration = 1.0f;
			tweenColor.from = ITWEEN_COLOR_FROM_KR;
			tweenColor.to = ITWEEN_COLOR_TO_KR;
			this.KR_SetActive(this.m_OpenSprite.gameObject, true);
			this.KR_SetActive(this.m_CloseSprite.gameObject, false);
		}
		else
		{
			this.KR_SetActive(this.m_OpenSprite.gameObject, false);
			this.KR_SetActive(this.m_CloseSprite.gameObject, true);
		}
	}

	private void UpdateTimer(System.TimeSpan remainingTime)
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

		// The label is written only when the text differs.
		if(this.m_TimerLabel.text != timerText)
		{
			this.m_TimerLabel.text = timerText;
		}
	}

	/// <summary>
	/// Calls SetActive only when the state differs.
	/// </summary>
	private void KR_SetActive(GameObject obj, bool flg)
	{
		if(obj.activeSelf != flg)
		{
			obj.SetActive(flg);
		}	
	}
}
