/*
 * Shows the player header of the top menu: name, rank name, experience bar, gold, soul, crystal,
 * level, a badge count on the menu button, and one boost indicator that rotates through the boosts
 * now in effect. OnEnable calls Refresh, which fills the labels and badge once from
 * Singleton<GlobalDataManager>.I.m_Player. Update runs UpdateBoostTimer every frame; it picks an
 * active boost type, redraws its remaining time, and after each changeBoostTime interval starts
 * the ChangeBoostType coroutine, which fades the type sprite out, moves to the next valid type and
 * fades it back in. Tapping the "BoostStatus" button skips to the next type at once. All these
 * paths share showBoostType, waitBoostTime and m_BoostLoveKrIndex.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Only the boost indicator redraws itself each frame; the name, rank, currency, level and badge
/// labels change only when Refresh or RefreshBrigadeLv is called.
/// </summary>
public class UI_TopMenu : MonoBehaviour
{
	//-----------------------------------------------
	// 定数.
	//-----------------------------------------------
	//! HideBoostのEase時間.
	const float FHideBoostEaseTime = 0.2f;
	//! ShowBoostのEase時間.
	const float FShowBoostEaseTime = 0.2f;
	//! HideBoostのEase名.
	const string HideBooseEaseName = "tweenHideBoostInfo";
	//! ShowBoostのEase名.
	const string ShowBoostEaseName = "tweenShowBoostInfo";
	/// <summary>
	/// Interval between automatic boost switches, counted down by TimeManager's DeltaTime3D in
	/// UpdateBoostTimer; every successful SearchBoostType resets waitBoostTime to this value.
	/// </summary>
	static float changeBoostTime = 5f;
	//-----------------------------------------------

	[SerializeField]
	UIController.UIBadge m_BadgeMenu;
	//! 武将レベル.
	[SerializeField]
	UILabel		m_LabelRankValue;
	//! プレイヤー名
	[SerializeField]
	UILabel		m_LabelName;
	//! 武将名
	[SerializeField]
	UILabel		m_LabelRankName;
	//! 武将ランクゲージ.
	[SerializeField]
	UISlider	m_SliderExp;
	//! 金.

	[SerializeField]
	UILabel		m_LabelGold;
	//! 武魂.
	[SerializeField]
	UILabel		m_LabelSoul;
	//! 紫晶の破片.
	[SerializeField]
	UILabel		m_LabelCrystal;

	//! BOOSTアイコン.
	[SerializeField]
	GameObject	m_ObjectBoost;
	//! BOOSTアイコン.
	[SerializeField]
	UITexture	m_TextureBoostIcon;
	//! BOOSTタイプ.
	[SerializeField]
	UISprite	m_SpriteBoostType;
	//! BOOST倍率.
	[SerializeField]
	UISprite	m_SpriteBoostRatio;
	//! BOOST残り時間.
	[SerializeField]
	UISlider	m_SliderBoostTime;
	//! BOOST残り時間.
	[SerializeField]
	UILabel		m_LabelBoostTime;

	/// <summary>
	/// Index into boostInfo.loveKr for the entry shown while showBoostType is Type_LoveKr.
	/// GetNextBoostType moves it forward and puts it back to 0 when the cycle leaves the loveKr
	/// entries.
	/// </summary>
	[SerializeField]
	int m_BoostLoveKrIndex = 0;

	/// <summary>
	/// Only Type1_* entries, Type_LoveKr and Type_QuestBoost* are part of the rotation in
	/// GetNextBoostType. Type2_* and Type3_* appear only in GetBoostTextSpriteName.
	/// </summary>
	private enum BoostType
	{
		None,
		Type1_Exp,
		Type1_Money,
		Type1_Soul,
		Type1_Rune,
		Type1_Love,
		Type1_EventMoney,
		Type2_Exp,
		Type2_Mpney,
		Type2_Soul,
		Type2_Rune,
		Type3_Exp,
		Type3_Money,
		Type3_Soul,
		Type3_Rune,
		Type_LoveKr,
		Type_QuestBoostATTACK,
		Type_QuestBoostDAMAGE,
		Type_QuestBoostACTION,
		Type_QuestBoostSPCUT,
		Type_QuestBoostATTACKSPEED,
		Type_QuestBoostSPEED,
		Type_QuestBoostHP,
		Type_QuestBoostSP,
		Type_QuestBoostSPR,
		Type_QuestBoostCRITICAL,
		Type_QuestBoostELEMENT,
		Type_QuestBoostBUFFTIME,
	}
	/// <summary>
	/// None means no type is chosen. UpdateBoostTimer then searches again from Type1_Exp, and
	/// SetupBoostIndicator stops the timer if it meets this value.
	/// </summary>
	private BoostType showBoostType = BoostType.None;
	/// <summary>
	/// Seconds-like countdown until the next automatic switch. It is decremented in
	/// UpdateBoostTimer and reset to changeBoostTime there and in SearchBoostType.
	/// </summary>
	private float waitBoostTime = 0f;

//# MonoBehaviour event.

	protected void OnEnable()
	{
        // Redraws everything whenever the menu is shown again, so values changed while it was
        // hidden appear at once.
        Refresh();
	}

	protected void Update()
	{
		// Runs every frame even when no boost is active; the IsBoosted check inside keeps the
		// indicator hidden in that case.
		UpdateBoostTimer();
	}

//# User's methods.

	//-------------------------------------------
	//! @brief 更新.
	//-------------------------------------------
	public void Refresh()
	{
		// プレイヤー名.
		m_LabelName.text = Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ? Singleton<GlobalDataManager>.I.m_Player.info.name : "???";
		// 武将名.
		m_LabelRankName.text = Singleton<GlobalDataManager>.I.m_Player.status.bpName;
		// 武将ランクゲージ.
		m_SliderExp.value = Singleton<GlobalDataManager>.I.m_Player.status.ExpProgress01;
		// 金.
		m_LabelGold.text = Singleton<GlobalDataManager>.I.m_Player.status.gold.ToString("#,0");
		// 武魂.
		m_LabelSoul.text = Singleton<GlobalDataManager>.I.m_Player.status.soul.ToString("#,0");
		// 紫晶の破片.
		m_LabelCrystal.text = Singleton<GlobalDataManager>.I.m_Player.status.crystal.ToString("#,0");

		// The badge counts presents plus unread items only after the player has set a name. For
		// example, presentNum 3 and noReadNum 2 give 5; an unnamed player gets 0.
		int badgeCount = Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName ? Singleton<GlobalDataManager>.I.m_Player.status.presentNum + Singleton<GlobalDataManager>.I.m_Player.status.noReadNum : 0;
		// Adds one more when the hourly login slot is both shown and usable. This also requires a
		// set name, so an unnamed player's badge stays at 0.
		if (Singleton<GlobalDataManager>.I.m_Player.info.IsModiedName && Singleton<GlobalDataManager>.I.m_Player.info.IsShowLoginBonusHourlyKr && Singleton<GlobalDataManager>.I.m_Player.status.loginSlotStatusKr.IsUsable)
		{
			badgeCount++;
		}
		m_BadgeMenu.SetNum(badgeCount);

		// Draws the boost indicator now instead of waiting for the next Update.
		UpdateBoostTimer();

        RefreshBrigadeLv();
    }

	//-------------------------------------------
	//! @brief 武将レベル更新.
	//-------------------------------------------
	public void RefreshBrigadeLv()
	{
		int level = Singleton<GlobalDataManager>.I.m_Player.status.level;
		m_LabelRankValue.text = level.ToString();
	}

	// -----------------------------------------
	/// @brief	boost情報変更要求
	// -----------------------------------------
	void RequestChangeBoostType()
	{
		// Cancels any fade already in progress, both the coroutine and its two named tweens.
		// Otherwise a running fade could keep changing the alpha or shift the type a second time
		// after this manual switch.
		this.StopCoroutine("ChangeBoostType");
		iTween.StopByName(m_SpriteBoostType.gameObject, ShowBoostEaseName);
		iTween.StopByName(m_SpriteBoostType.gameObject, HideBooseEaseName);
		// Advances one step in the rotation and searches forward from there to the next valid
		// type.
		ShiftBoostType();
		if(showBoostType == BoostType.None)
		{
			StopBoostTimer();
		}
		else
		{
			// The stopped fade may have left the sprite partly transparent, so full opacity is
			// restored before redrawing.
			m_SpriteBoostType.alpha = 1f;
			// The current type is already valid here, so this search returns at once. Its purpose
			// is to restart waitBoostTime, giving the chosen type the full interval before the
			// next automatic switch.
			SearchBoostType();
			SetupBoostIndicator();
		}
	}

	//-------------------------------------------
	//!	@brief	Boost_SLOTからタイプを検索する.
	//-------------------------------------------
	void SearchBoostType()
	{
		// If the boost info as a whole fails its date check, the search gives up and leaves None,
		// so callers hide the indicator.
		if (!Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTime())
		{
			showBoostType = BoostType.None;
			return;
		}

		// タイマーリセット.
		waitBoostTime = changeBoostTime;

		// A None state begins the search at the head of the rotation; any other state resumes from
		// the current type, so a still-valid type is kept.
		if(showBoostType == BoostType.None)
		{
			showBoostType = BoostType.Type1_Exp;
		}

		// The loop exits only through a return, when the branch matching the current type finds
		// that boost valid; otherwise it advances with GetNextBoostType and checks again.
		while (true)
		{
			if (showBoostType == BoostType.Type1_Exp)
			{
				// 経験が有効か？.
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.exp.ValidateWithDateTime())
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type1_Money)
			{
				// 金が有効か？.
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.money.ValidateWithDateTime())
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type1_Soul)
			{
				// 武魂が有効か？.
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.soul.ValidateWithDateTime())
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type1_Rune)
			{
				// グリッドが有効か？.
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.rune.ValidateWithDateTime())
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type1_Love)
			{
				// 親密度が有効か？.
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.love.ValidateWithDateTime())
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type1_EventMoney)
			{
				// 特別篭が有効か？.
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.eventMoney.ValidateWithDateTime())
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_LoveKr)
			{
				// Love boosts stored in loveKr are checked one entry at a time, using the index
				// that GetNextBoostType keeps in m_BoostLoveKrIndex.
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeLoveKr(m_BoostLoveKrIndex))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostATTACK)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.ATTACK))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostDAMAGE)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.DAMAGE))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostACTION)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.ACTION))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostSPCUT)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.SPCUT))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostATTACKSPEED)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.ATTACKSPEED))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostSPEED)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.SPEED))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostHP)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.HP))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostSP)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.SP))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostSPR)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.SPR))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostCRITICAL)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.CRITICAL))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostELEMENT)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.ELEMENT))
				{
					return;
				}
			}
			else if (showBoostType == BoostType.Type_QuestBoostBUFFTIME)
			{
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.ValidateWithDateTimeQuestBoostKr(QuestBoostStatusTypeKr.BUFFTIME))
				{
					return;
				}
			}
			// An invalid or unlisted type moves on to its successor in the fixed rotation.
			showBoostType = GetNextBoostType(showBoostType);
		}
	}

	//-------------------------------------------
	//!	@brief	BOOSTタイプを取得する.
	//-------------------------------------------
	BoostType GetNextBoostType(BoostType boostType)
	{
		// Types with no case below, Type2_*, Type3_* and None, map to None.
		BoostType result = BoostType.None;
		switch(boostType)
		{
		case BoostType.Type1_Exp:
			result = BoostType.Type1_Money;
			break;
		case BoostType.Type1_Money:
			result = BoostType.Type1_Soul;
			break;
		case BoostType.Type1_Soul:
			result = BoostType.Type1_Rune;
			break;
		case BoostType.Type1_Rune:
			result = BoostType.Type1_Love;
			break;
		case BoostType.Type1_Love:
			// After Love, the cycle enters the loveKr entries only if the list is non-empty and
			// GetValidateLoveKrIndex(0) does not return -1. Otherwise it goes straight to the
			// quest boosts.
			if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.loveKr.Count > 0
				&& Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetValidateLoveKrIndex(0) != -1)
				result = BoostType.Type_LoveKr;
			else
			{
				result = BoostType.Type_QuestBoostATTACK;
				// Resets the loveKr index so a later pass starts again from the first entry.
				m_BoostLoveKrIndex = 0;
			}

			break;
		case BoostType.Type_LoveKr:
			{
				var isVarid = false;
				if (Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.loveKr.Count > 0 )
				{
					// Asks for the next valid loveKr entry after the current one. A result other
					// than -1 keeps the rotation in Type_LoveKr and becomes the new index, so each
					// valid entry gets its own turn.
					var ret = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetValidateLoveKrIndex(m_BoostLoveKrIndex + 1);
					if (ret != -1)
					{
						result = BoostType.Type_LoveKr;
						m_BoostLoveKrIndex = ret;
						isVarid = true;
					}
				}

				// When no later entry is valid, the loveKr run ends and the quest boosts begin
				// with the index back at 0.
				if (!isVarid)
				{
					result = BoostType.Type_QuestBoostATTACK;
					m_BoostLoveKrIndex = 0;
				}
			}
			break;

		case BoostType.Type_QuestBoostATTACK:
			result = BoostType.Type_QuestBoostDAMAGE;
			break;
		case BoostType.Type_QuestBoostDAMAGE:
			result = BoostType.Type_QuestBoostACTION;
			break;
		case BoostType.Type_QuestBoostACTION:
			result = BoostType.Type_QuestBoostSPCUT;
			break;
		case BoostType.Type_QuestBoostSPCUT:
			result = BoostType.Type_QuestBoostATTACKSPEED;
			break;
		case BoostType.Type_QuestBoostATTACKSPEED:
			result = BoostType.Type_QuestBoostSPEED;
			break;
		case BoostType.Type_QuestBoostSPEED:
			result = BoostType.Type_QuestBoostHP;
			break;
		case BoostType.Type_QuestBoostHP:
			result = BoostType.Type_QuestBoostSP;
			break;
		case BoostType.Type_QuestBoostSP:
			result = BoostType.Type_QuestBoostSPR;
			break;
		// After SPR come CRITICAL, ELEMENT and BUFFTIME. After BUFFTIME the cycle leaves the
		// quest boosts for EventMoney.
		case BoostType.Type_QuestBoostSPR:
			result = BoostType.Type_QuestBoostCRITICAL;
			break;
		case BoostType.Type_QuestBoostCRITICAL:
			result = BoostType.Type_QuestBoostELEMENT;
			break;
		case BoostType.Type_QuestBoostELEMENT:
			result = BoostType.Type_QuestBoostBUFFTIME;
			break;
		case BoostType.Type_QuestBoostBUFFTIME:
			result = BoostType.Type1_EventMoney;
			break;
		case BoostType.Type1_EventMoney:
			result = BoostType.Type1_Exp;
			break;
		}
		return result;
	}

	//-------------------------------------------
	//!	@brief	BOOSTタイマーを停止する.
	//-------------------------------------------
	void StopBoostTimer()
	{
		// Stopping by name works because the coroutine is always started with the string overload.
		this.StopCoroutine("ChangeBoostType");
		m_ObjectBoost.SetActive(false);
		// Setting None makes the next UpdateBoostTimer start a fresh search from Type1_Exp.
		showBoostType = BoostType.None;
	}

	//-------------------------------------------
	//!	@brief	BOOSTタイマーを更新する.
	//-------------------------------------------
	void UpdateBoostTimer()
	{
		// With no boost at all, the indicator is hidden and the rotation is reset.
		if(!Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.IsBoosted())
		{
			StopBoostTimer();
			return;
		}

		// A search runs only when nothing is chosen yet, so a chosen type stays on screen until
		// the countdown or a tap changes it.
		if(showBoostType == BoostType.None)
		{
			SearchBoostType();
			if(showBoostType == BoostType.None)
			{
				StopBoostTimer();
				return;
			}
		}

		// Reactivated every frame, because StopBoostTimer may have hidden the object on an earlier
		// frame.
		m_ObjectBoost.SetActive(true);
		// Called every frame so the remaining-time label and bar count down live. It may itself
		// call StopBoostTimer if the shown boost has just expired.
		SetupBoostIndicator();

		// Example: with changeBoostTime 5 and frames of 0.016, about 313 frames pass before the
		// switch below fires.
		waitBoostTime -= Singleton<TimeManager>.I.DeltaTime3D;
		if(waitBoostTime <= 0f)
		{
			// Started by name so that StopCoroutine("ChangeBoostType") in StopBoostTimer and
			// RequestChangeBoostType can cancel it. The countdown restarts at once, so the fade
			// does not delay the next interval.
			this.StartCoroutine("ChangeBoostType");
			waitBoostTime = changeBoostTime;
		}
	}

	void SetupBoostIndicator()
	{
		// Selects the boost data behind the shown type; Type_LoveKr reads the entry at
		// m_BoostLoveKrIndex.
		UserStatusModel.BoostElement element = null;
		switch(showBoostType)
		{
		case BoostType.Type1_Exp: element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.exp; break;
		case BoostType.Type1_Love: element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.love; break;
		case BoostType.Type1_Money: element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.money; break;
		case BoostType.Type1_Rune: element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.rune; break;
		case BoostType.Type1_Soul: element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.soul; break;
		case BoostType.Type1_EventMoney: element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.eventMoney; break;
		case BoostType.Type_LoveKr: element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetLoveKr(m_BoostLoveKrIndex); break;
		case BoostType.Type_QuestBoostATTACK:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.ATTACK);break;
		case BoostType.Type_QuestBoostDAMAGE:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.DAMAGE);break;
		case BoostType.Type_QuestBoostACTION:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.ACTION);break;
		case BoostType.Type_QuestBoostSPCUT:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.SPCUT);break;
		case BoostType.Type_QuestBoostATTACKSPEED:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.ATTACKSPEED);break;
		case BoostType.Type_QuestBoostSPEED:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.SPEED);break;
		case BoostType.Type_QuestBoostHP:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.HP);break;
		case BoostType.Type_QuestBoostSP:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.SP);break;
		case BoostType.Type_QuestBoostSPR:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.SPR);break;
		case BoostType.Type_QuestBoostCRITICAL:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.CRITICAL);break;
		case BoostType.Type_QuestBoostELEMENT:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.ELEMENT);break;
		case BoostType.Type_QuestBoostBUFFTIME:element = Singleton<GlobalDataManager>.I.m_Player.status.boostInfo.GetQuestBoostKr(QuestBoostStatusTypeKr.BUFFTIME);break;
		default: StopBoostTimer(); return;
		}

		// Remaining time is the end date minus the current UTC time, worked out in ticks.
		TimeSpan timeSpan = new TimeSpan(element.BoostEndDate.Ticks - DateTime.UtcNow.Ticks);
		// An expired boost hides the indicator right away rather than showing zero or a negative
		// time.
		if(timeSpan.Ticks <= 0)
		{
			StopBoostTimer();
			return;
		}

		// The bar is full for an hour or more and shrinks linearly below that. For example, 30
		// minutes left gives 1800 / 3600 = 0.5.
		m_SliderBoostTime.value = Mathf.Clamp01((float)timeSpan.TotalSeconds / (float)(60*60));
		// Only the largest non-zero unit is shown. For example, 1 day 5 hours shows "1" with the
		// day text, and 0:45:10 shows "45" with the minute text.
		if(0 < timeSpan.Days)
		{
			m_LabelBoostTime.text = timeSpan.Days.ToString() + Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TIME_DAY);
		}
		else if(0 < timeSpan.Hours)
		{
			m_LabelBoostTime.text = timeSpan.Hours.ToString() + Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TIME_HOUR);
		}
		else if(0 < timeSpan.Minutes)
		{
			m_LabelBoostTime.text = timeSpan.Minutes.ToString() + Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TIME_MINUTE);
		}
		else
		{
			m_LabelBoostTime.text = timeSpan.Seconds.ToString() + Singleton<MessageManager>.I.GetMessage(Message.Common_msg.TIME_SECOND);
		}

		m_SpriteBoostType.spriteName = GetBoostTypeSpriteName(showBoostType);
		// The ratio sprite is built from the boost's integer ratio, so each ratio in use needs a
		// matching sprite in the atlas.
		m_SpriteBoostRatio.spriteName = GetBoostRatioSpriteName(element.boostRatio);
	}

	string GetBoostTypeSpriteName(BoostType boostType)
	{
		// Types with no case below keep this empty string.
		string spriteType = string.Empty;
		switch(boostType)
		{
		case BoostType.Type1_Exp: spriteType = "exp"; break;
		case BoostType.Type1_Love: spriteType = "love"; break;
		case BoostType.Type1_Money: spriteType = "gold"; break;
		case BoostType.Type1_Rune: spriteType = "rune"; break;
		case BoostType.Type1_Soul: spriteType = "soul"; break;
		case BoostType.Type1_EventMoney: spriteType = "event_money"; break;
			case BoostType.Type_QuestBoostATTACK:spriteType = "quest_attack"; break;
			case BoostType.Type_QuestBoostDAMAGE:spriteType = "quest_damage"; break;
			case BoostType.Type_QuestBoostACTION:spriteType = "quest_action"; break;
			case BoostType.Type_QuestBoostSPCUT:spriteType = "quest_spCut"; break;
			case BoostType.Type_QuestBoostATTACKSPEED:spriteType = "quest_attackSpeed"; break;
			case BoostType.Type_QuestBoostSPEED:spriteType = "quest_speed"; break;
			case BoostType.Type_QuestBoostHP:spriteType = "quest_hp"; break;
			case BoostType.Type_QuestBoostSP:spriteType = "quest_sp"; break;
			// These four quest boosts all share the "quest_spr" sprite.
			case BoostType.Type_QuestBoostSPR:
			case BoostType.Type_QuestBoostCRITICAL:
			case BoostType.Type_QuestBoostELEMENT:
			case BoostType.Type_QuestBoostBUFFTIME:
			spriteType = "quest_spr"; break;
		}
		// Example: Type1_Money gives "txt_boost_gold".
		return string.Format("txt_boost_{0}", spriteType);
	}

	string GetBoostRatioSpriteName(int ratio)
	{
		// Example: ratio 3 gives "txt_boost_mul_3".
		return string.Format("txt_boost_mul_{0}", ratio);
	}

	protected IEnumerator ChangeBoostType()
	{
		// Fades the type sprite from opaque to transparent. The tween is named so
		// RequestChangeBoostType can cancel it with iTween.StopByName.
		iTween.ValueTo(m_SpriteBoostType.gameObject, iTween.Hash("name", HideBooseEaseName,
																"from", 1f,
																"to", 0f,
																"time", FHideBoostEaseTime,
																"onupdate", new Action<float>((v) => {
																	m_SpriteBoostType.alpha = v;})));
		// Waits for the fade-out to finish so the type sprite changes only while it is invisible.
		yield return new WaitForSeconds(FHideBoostEaseTime);
		// Advances to the next valid type and redraws the indicator while the sprite is
		// transparent.
		ShiftBoostType();
		// Fades the new type back in over FHideBoostEaseTime (0.2). This tween is also named so it
		// can be cancelled.
		iTween.ValueTo(m_SpriteBoostType.gameObject, iTween.Hash("name", ShowBoostEaseName,
																"from", 0f, 
																"to", 1f, 
																"time", FHideBoostEaseTime,
																"onupdate", new Action<float>((v) => {
																m_SpriteBoostType.alpha = v;})));
	}

	private void ShiftBoostType()
	{
		// From None, GetNextBoostType returns None and the search below then starts at Type1_Exp.
		// From a valid type, the search begins at its successor.
		BoostType nextBoostType = GetNextBoostType(showBoostType);
		showBoostType = nextBoostType;
		SearchBoostType();
		// Redraws at once so the new type's time, bar and sprites replace the old ones in the same
		// frame.
		SetupBoostIndicator();
	}

	/// <summary>
	/// Maps Type1 and Type2 of each kind to the same "2" sprite and Type3 to the "3" sprite; any
	/// other type returns an empty string.
	/// </summary>
	string GetBoostTextSpriteName(BoostType type)
	{
		string result = string.Empty;
		switch(type)
		{
		case BoostType.Type1_Exp:
		case BoostType.Type2_Exp:
			result = "txt_Boost_exp2";
			break;
		case BoostType.Type3_Exp:
			result = "txt_Boost_exp3";
			break;
		case BoostType.Type1_Money:
		case BoostType.Type2_Mpney:
			result = "txt_Boost_gold2";
			break;
		case BoostType.Type3_Money:
			result = "txt_Boost_gold3";
			break;
		case BoostType.Type1_Soul:
		case BoostType.Type2_Soul:
			result = "txt_Boost_soul2";
			break;
		case BoostType.Type3_Soul:
			result = "txt_Boost_soul3";
			break;
		case BoostType.Type1_Rune:
		case BoostType.Type2_Rune:
			result = "txt_Boost_rune2";
			break;
		case BoostType.Type3_Rune:
			result = "txt_Boost_rune3";
			break;
		}
		return result;
	}

	//------------------------------------------------
	//!	@brief	ボタンが押された
	//------------------------------------------------
	public void OnButton(GameObject obj)
	{
		// Dispatches on the pressed object's name; only "BoostStatus" is handled, and any other
		// name does nothing.
		switch( obj.name )
		{
		case 	"BoostStatus"	:	RequestChangeBoostType();	break;
		}
	}
}
