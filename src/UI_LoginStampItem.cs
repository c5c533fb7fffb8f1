/*
 * Draws one cell of the login stamp grid: background, day number, reward count digits, reward icon
 * and stamp mark. Open sets these in order from a LoginStampModel.LoginStampInfo and the texture
 * dictionary prepared by its owner, then runs the completion callback. For today's stamp (Now) the
 * callback is deferred. StampEffect shrinks the stamp mark from 5x scale with iTween, and
 * OnCompleteScaleTo then plays the jingle, shows particles and calls it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UI_LoginStampItem : MonoBehaviour
{
	/// <summary>
	/// Already shows the stamp mark, Now animates it in, and None hides it.
	/// </summary>
	public enum Type
	{
		None,
		Now,
		Already
	}

	[SerializeField]
	UITexture m_RewardIconTexture;
	[SerializeField]
	UISprite m_Number;
	[SerializeField]
	UISprite m_Bg;
	[SerializeField]
	GameObject m_MultiplyTexture;
	/// <summary>
	/// Digit sprites are ordered from the ones place upward, so slot 0 shows the last digit.
	/// </summary>
	[SerializeField]
	List<UISprite> m_CountSpriteList;
	[SerializeField]
	GameObject m_StampIcon;
	[SerializeField]
	GameObject m_Particle;

	/// <summary>
	/// Kept for the reward icon lookup, which needs the Item image path and the building id.
	/// </summary>
	LoginStampModel.LoginStampInfo m_StampInfo;
	/// <summary>
	/// Called once: right away from Open, or after the stamp animation for a Now item.
	/// </summary>
	Action m_OnComplete;

	Type stampType;


    /// <summary>
    /// The shift of the multiply sign per digit; it is negative so the sign moves left as the count
    /// gets longer.
    /// </summary>
    static readonly float COUNT_WIDTH = -10f;

	public void Open(LoginStampModel.LoginStampInfo stampInfo, Type sType, Dictionary<string, Texture2D> assetDictionary, bool isRightEdge, System.Action onComplete)
	{
		m_StampInfo = stampInfo;
		m_OnComplete = onComplete;

		SetBg(isRightEdge);
		SetNumber(stampInfo.number);
		SetRewardCountSprite();

		SetRewardTypeIcon(m_StampInfo.BonusType, assetDictionary);

		SetStampTypeIcon(sType);

		gameObject.SetActive(true);

		// Now items call back from OnCompleteScaleTo instead, once the animation ends.
		if (sType != Type.Now && m_OnComplete != null)
		{
			m_OnComplete();
		}
	}

	void SetBg(bool isRightEdge)
	{
		// The right edge uses the highlighted background. The owner passes true for the last stamp
		// of a row and for Building rewards.
		if (isRightEdge)
		{
			m_Bg.spriteName = "loginstamp_light";
		}
		else
		{
			m_Bg.spriteName = "loginstamp_box1";
		}
	}
	
	void SetNumber(int number)
	{
		// The sprite name embeds the stamp number; for example, 12 selects loginstamp_number_12.
		m_Number.spriteName = "loginstamp_number_" + number;
	}

	/// <summary>
	/// Fixed icon paths that UI_LoginStamp.LoadItems always preloads, which is why they are looked
	/// up below without a key check.
	/// </summary>
	public const string IMAGE_PATH_GOLD = "Item/Images/item_kr_stamp_gold.png";
	public const string IMAGE_PATH_JEWEL = "Item/Images/item_kr_stamp_jewel.png";
	public const string IMAGE_PATH_SWORD = "Item/Images/item_kr_stamp_memorialsword.png";
	public const string IMAGE_PATH_SOUL = "Item/Images/item_kr_stamp_soul.png";
	public const string IMAGE_PATH_NONE = "Item/Images/item_kr_stamp_none.png";
	public const string IMAGE_PATH_QUESTION = "Item/Images/item_kr_stamp_question.png";
	/// <summary>
	/// Reward types not listed in the switch leave the texture as it already was.
	/// </summary>
	void SetRewardTypeIcon(LoginStampModel.LoginStampInfo.TypeIndex bType, Dictionary<string, Texture2D> m_assetDictionary)
	{
		switch(bType)
		{
		case LoginStampModel.LoginStampInfo.TypeIndex.Gold:
			m_RewardIconTexture.mainTexture = m_assetDictionary[IMAGE_PATH_GOLD];
			break;
		case LoginStampModel.LoginStampInfo.TypeIndex.Crystal:
			m_RewardIconTexture.mainTexture = m_assetDictionary[IMAGE_PATH_JEWEL];
			break;
		case LoginStampModel.LoginStampInfo.TypeIndex.Item:
			var path = m_StampInfo.GetStampImagePath();
			// Item and Building images differ per reward, so a path missing from the dictionary
			// falls back to the question icon. Building images are preloaded only when the hourly
			// bonus flag is on.
			if(m_assetDictionary.ContainsKey(path))
			{
				m_RewardIconTexture.mainTexture = m_assetDictionary[path];
			}
			else
			{
				m_RewardIconTexture.mainTexture = m_assetDictionary[IMAGE_PATH_QUESTION];
			}
			break;
		case LoginStampModel.LoginStampInfo.TypeIndex.Weapon:
			m_RewardIconTexture.mainTexture = m_assetDictionary[IMAGE_PATH_SWORD];
			break;
		case LoginStampModel.LoginStampInfo.TypeIndex.Soul:
			m_RewardIconTexture.mainTexture = m_assetDictionary[IMAGE_PATH_SOUL];
			break;
		case LoginStampModel.LoginStampInfo.TypeIndex.Building:
			var _path = BuildingModel.BuildingInfo.GetDecoImagePathKr(m_StampInfo.buildingModelId.ToString());
			if(m_assetDictionary.ContainsKey(_path))
			{
				m_RewardIconTexture.mainTexture = m_assetDictionary[_path];
			}
			else
			{
				m_RewardIconTexture.mainTexture = m_assetDictionary[IMAGE_PATH_QUESTION];
			}
			break;
		}
	}

    /// <summary>
    /// Maps each listed item ID to a sprite name; any other ID gets the wildcard icon.
    /// </summary>
    string GetItemIconName(int itemId)
    {
        string name = null;

        switch (itemId)
        {
            //-- 10万
            case 300110: // 低確率Lvリセット
                name = "login_icon_roll_lv";
                break;
            case 300210: // 低確率所持金倍加
                name = "login_icon_roll_gold";
                break;
            case 300310: // 低確率魂取得量倍加
                name = "login_icon_roll_soul";
                break;
            case 300610: // 低確率ルーン玉倍加
                name = "login_icon_roll_rune";
                break;
            case 400420: // 回復薬
                name = "item_book2";
                break;
            case 500530: // ポーション
                name = "item_book3";
                break;
            case 500830: // エリクサー
                name = "item_book5";
                break;

            //-- 20万
            case 100110: // 赤ルーン１個
                name = "login_icon_rune_red1";
                break;
            case 100120: // 赤ルーン2個
                name = "login_icon_rune_red2";
                break;
            case 100130: // 赤ルーン3個
                name = "login_icon_rune_red3";
                break;
            case 100210: // 橙ルーン１個
                name = "login_icon_rune_orange1";
                break;
            case 100220: // 橙ルーン2個
                name = "login_icon_rune_orange2";
                break;
            case 100230: // 橙ルーン3個
                name = "login_icon_rune_orange3";
                break;
            case 100310: // 黄ルーン１個
                name = "login_icon_rune_yel1";
                break;
            case 100320: // 黄ルーン2個
                name = "login_icon_rune_yel2";
                break;
            case 100330: // 黄ルーン3個
                name = "login_icon_rune_yel3";
                break;
            case 100410: // 緑ルーン１個
                name = "login_icon_rune_gre1";
                break;
            case 100420: // 緑ルーン2個
                name = "login_icon_rune_gre2";
                break;
            case 100430: // 緑ルーン3個
                name = "login_icon_rune_gre3";
                break;
            case 100510: // 青ルーン１個
                name = "login_icon_rune_blue1";
                break;
            case 100520: // 青ルーン2個
                name = "login_icon_rune_blue2";
                break;
            case 100530: // 青ルーン3個
                name = "login_icon_rune_blue3";
                break;
            case 100610: // 紫ルーン１個
                name = "login_icon_rune_per1";
                break;
            case 100620: // 紫ルーン2個
                name = "login_icon_rune_per2";
                break;
            case 100630: // 紫ルーン3個
                name = "login_icon_rune_per3";
                break;
            case 700110: // 剣激
                name = "login_icon_rune_wep_sword";
                break;
            case 700210: // 格闘撃破
                name = "login_icon_rune_wep_knuckle";
                break;
            case 700310: // 斧魂
                name = "login_icon_rune_wep_ax";
                break;
            case 700410: // 槍流
                name = "login_icon_rune_wep_lance";
                break;
            case 700510: // 弓冴
                name = "login_icon_rune_wep_bow";
                break;
            case 700610: // 杖撃
                name = "login_icon_rune_wep_lod";
                break;
            case 700710: // 双剣
                name = "login_icon_rune_wep_dual";
                break;

            //-- 30万
            case 200010: // 虹ルーン
                name = "login_icon_rune_rainbow";
                break;
            case 10560: // 思い出の剣
                name = "login_icon_memorialsword";
                break;

            //-- 100万
            case 610201: // フレンド枠
                name = "login_icon_rune_friend";
                break;

            default:
                name = "login_icon_wildcard";
                break;
        }

        return name;
    }

    void SetRewardCountSprite()
    {
        string str = m_StampInfo.Num.ToString();
        int strlen = str.Length;
		int displayIndex;
		int strIndex;
		UISprite _newSprite;
		for(displayIndex = 0; displayIndex < m_CountSpriteList.Count; ++displayIndex)
        {
			// Digits are read from the end of the string. For Num = 250, slots 0, 1 and 2 get 0, 5
			// and 2.
			strIndex = strlen - 1 - displayIndex;
			// Slots beyond the digit count are left as they are, and a count with more digits than
			// slots loses its leading digits.
			if (0 <= strIndex)
			{
				_newSprite = m_CountSpriteList[displayIndex];
				_newSprite.spriteName = "login_nanber_" + str.Substring(strIndex, 1);
				_newSprite.gameObject.SetActive(true);
			}
        }

        // Moves the multiply sign 10 units left per digit, so 250 gives x = -30.
        m_MultiplyTexture.transform.SetLocalPositionX(COUNT_WIDTH * strlen);
        m_MultiplyTexture.SetActive(true);
    }

	void SetStampTypeIcon(Type sType)
	{
		switch (sType)
		{
		case Type.Already:
			m_StampIcon.SetActive(true);
			break;
		case Type.Now:
			StampEffect();
			break;
		default:
			m_StampIcon.SetActive(false);
			break;
		}
	}

	void StampEffect()
	{
		// The prefab scale is saved so the tween can return the mark to it.
		Vector3 defScale = m_StampIcon.transform.localScale;

		m_StampIcon.transform.SetLocalScale(5f, 5f, 5f);

		m_StampIcon.SetActive(true);
		// After a 0.15s delay, the mark scales from 5x back to its saved scale over 0.12s. iTween
		// then calls OnCompleteScaleTo on this object by name, so that method name must stay as it
		// is.
		iTween.ScaleTo(m_StampIcon,
		               iTween.Hash("delay", .15f,
		            "scale", defScale,
		            "islocal", true,
		            "easetype", iTween.EaseType.easeInOutQuad,
		            "time", .12f,
		            "oncomplete", "OnCompleteScaleTo",
		            "oncompletetarget", gameObject
		));
	}

	void OnCompleteScaleTo()
	{
		Singleton<SoundManager>.I.Play(SoundManager.JINGLE.Result_itemget, false);
		m_Particle.SetActive(true);

		if (m_OnComplete != null)
		{
			m_OnComplete();
		}
	}
}
