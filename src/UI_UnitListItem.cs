using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Icon of one unit in lists and decks: the card's face, rarity stars, weapon type, level or cost
/// and the marks for selected, in-deck and leader. A tap reports the item through m_OnClick.
/// </summary>
public class UI_UnitListItem : MonoBehaviour
{
	/// <summary>Which parameter the label under the icon shows.</summary>
	public enum ParamShowType
	{
		None,
		ALL,
		Level,
		Cost,
	}

	[SerializeField]
	private UITexture m_TextureFace;
	[SerializeField]
	private UISprite m_SpriteWeapon;
	[SerializeField]
	private UISprite[] m_SpriteRarities = new UISprite[0];
	[SerializeField]
	private UILabel m_LabelParam;
	[SerializeField]
	private UILabel m_LabelName;
	[SerializeField]
	private GameObject m_ObjSelected;
	[SerializeField]
	private GameObject m_ObjInDeck;
	[SerializeField]
	private GameObject m_ObjLeader;
	[SerializeField]
	private GameObject m_ObjHelper;
	[SerializeField]
	private UISprite m_SpriteFrame;
	[SerializeField]
	private BoxCollider m_Collider;

	public UnitModel.Param m_Unit;
	public HelperInfo m_HelperInfo;
	public Action<UI_UnitListItem> m_OnClick;

	private ParamShowType m_ShowType;
	private string m_FacePath;
	private bool m_IsColorEnable = true;

	public bool IsSelected { get { return m_ObjSelected != null && m_ObjSelected.activeSelf; } }

	/// <summary>
	/// Shows a unit. deckUnits, when given, marks the unit as in the deck when it is one of them
	/// and as leader when it is the first.
	/// </summary>
	public void Open(UnitModel.Param unit, ParamShowType showType, bool isSelected, bool isInDeck, bool isLeader,
		bool isHideWeaponIcon, bool isHideRarityStars, bool isHideCharaDetail = false, List<UnitModel.Param> deckUnits = null,
		QuestModel.Param.TrialNpcIconType npcIconType = QuestModel.Param.TrialNpcIconType.NORMAL, bool isNpc = false)
	{
		m_Unit = unit;
		m_HelperInfo = null;
		m_ShowType = showType;
		gameObject.SetActive(true);

		if (deckUnits != null && unit != null)
		{
			int index = deckUnits.IndexOf(unit);
			isInDeck = isInDeck || index >= 0;
			isLeader = isLeader || index == 0;
		}

		SetMark(m_ObjSelected, isSelected);
		SetMark(m_ObjInDeck, isInDeck);
		SetMark(m_ObjLeader, isLeader);
		SetMark(m_ObjHelper, isNpc);

		if (unit == null || unit.Card == null)
		{
			SetFace(null);
			SetMark(m_SpriteWeapon != null ? m_SpriteWeapon.gameObject : null, false);
			SetRarity(0);
			if (m_LabelParam != null) m_LabelParam.text = string.Empty;
			if (m_LabelName != null) m_LabelName.text = string.Empty;
			return;
		}

		SetFace(unit.Card.GetImagePath(CardModel.Param.ImageKind.Icon));
		if (m_SpriteWeapon != null)
		{
			m_SpriteWeapon.gameObject.SetActive(!isHideWeaponIcon);
			m_SpriteWeapon.spriteName = unit.Card.GetWeaponIconSpriteName();
		}
		SetRarity(isHideRarityStars ? 0 : unit.Card.rarity);
		if (m_LabelName != null)
		{
			m_LabelName.gameObject.SetActive(!isHideCharaDetail);
			m_LabelName.text = unit.Name;
		}
		UpdateParamLabel();
	}

	/// <summary>
	/// Shows a helper's unit; isHelper tells a friend's unit from an NPC's.
	/// </summary>
	public void OpenAsHelper(HelperInfo helperInfo, bool isHelper, bool isShowParam)
	{
		Open(helperInfo.Unit, isShowParam ? ParamShowType.Level : ParamShowType.None, false, false, false, false, false);
		m_HelperInfo = helperInfo;
		SetMark(m_ObjHelper, isHelper);
	}

	private void UpdateParamLabel()
	{
		if (m_LabelParam == null)
		{
			return;
		}
		switch (m_ShowType)
		{
		case ParamShowType.None:
			m_LabelParam.text = string.Empty;
			break;
		case ParamShowType.Cost:
			m_LabelParam.text = m_Unit.Cost.ToString();
			break;
		case ParamShowType.Level:
			m_LabelParam.text = "Lv" + m_Unit.Level;
			break;
		default:
			m_LabelParam.text = string.Format("Lv{0} / {1}", m_Unit.Level, m_Unit.Cost);
			break;
		}
	}

	private void SetFace(string path)
	{
		if (m_TextureFace == null || m_FacePath == path)
		{
			return;
		}
		if (!string.IsNullOrEmpty(m_FacePath) && Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(m_FacePath, this);
		}
		m_FacePath = path;
		m_TextureFace.mainTexture = null;
		if (string.IsNullOrEmpty(path))
		{
			return;
		}
		Singleton<ResourceManager>.I.LoadAsyncRequest(path, this, delegate (AssetModel asset) {
			if (this == null || m_FacePath != path || asset == null || asset.asset == null)
			{
				return;
			}
			m_TextureFace.mainTexture = asset.asset as Texture;
		}, true, false, true);
	}

	private void SetRarity(int rarity)
	{
		for (int i = 0; i < m_SpriteRarities.Length; i++)
		{
			if (m_SpriteRarities[i] != null)
			{
				m_SpriteRarities[i].gameObject.SetActive(i < rarity);
			}
		}
	}

	private static void SetMark(GameObject obj, bool active)
	{
		if (obj != null)
		{
			obj.SetActive(active);
		}
	}

	public void SetSelect(bool isSelected)
	{
		SetMark(m_ObjSelected, isSelected);
	}

	public void SetInDeck(bool isInDeck)
	{
		SetMark(m_ObjInDeck, isInDeck);
	}

	/// <summary>
	/// Taps reach the item only while touch is enabled.
	/// </summary>
	public void SetTouchEnable(bool isEnable)
	{
		if (m_Collider == null)
		{
			m_Collider = GetComponent<BoxCollider>();
		}
		if (m_Collider != null)
		{
			m_Collider.enabled = isEnable;
		}
	}

	/// <summary>
	/// A disabled item is drawn grey (for example a unit the quest does not allow).
	/// </summary>
	public void SetColorEnable(bool isEnable)
	{
		m_IsColorEnable = isEnable;
		Color color = isEnable ? Color.white : Color.gray;
		if (m_TextureFace != null) m_TextureFace.color = color;
		if (m_SpriteFrame != null) m_SpriteFrame.color = color;
	}

	public bool IsColorEnable { get { return m_IsColorEnable; } }

	void OnClick()
	{
		if (m_Collider != null && !m_Collider.enabled)
		{
			return;
		}
		if (m_OnClick != null)
		{
			m_OnClick(this);
		}
	}

	void OnDestroy()
	{
		if (!string.IsNullOrEmpty(m_FacePath) && Singleton<ResourceManager>.IsValid())
		{
			Singleton<ResourceManager>.I.Unload(m_FacePath, this);
		}
	}
}
