/*
 * Fills a unit bar from one unit: its name, weapon, level and tribe labels, a leader or member
 * mark, and a newly loaded unit list item that opens the unit detail when clicked. Open also
 * shows, hides and positions the weapon, enhancement, costume and equipment-set buttons according
 * to tutorial progress. OnButton forwards their clicks to whatever callbacks the owner has
 * assigned.
 */
using UnityEngine;
using System.Linq;
using System;

// ユニットバー部品
public class UI_UnitBar : MonoBehaviour
{
	[SerializeField]
	GameObject	m_ParentUnitListItem;

	[SerializeField]
	UILabel		m_NameLabel;

	[SerializeField]
	UILabel		m_WeaponLabel;

	[SerializeField]
	UILabel		m_LvLabel;

	[SerializeField]
	GameObject m_ObjectLeaderMark;

	[SerializeField]
	GameObject m_ObjectMemberMark;

	[SerializeField]
	public UIButton m_ButtonChangeWeapon;

	[SerializeField]
	public UIButton m_ButtonSoulBoard;

	[SerializeField]
	public UIButton m_ButtonCostumeChange;

	[SerializeField]
	UILabel m_LabelTribe;

	[SerializeField]
	UISprite m_SpriteEvoPotential;

    [SerializeField]
    UISprite m_SpriteCostumeTxt;

    [SerializeField]
    UISprite m_SpriteModelTxt;

    [SerializeField]
    UnityEngine.GameObject m_objEquipmentSetButton;

	public Action<UI_UnitBar>	m_OnClickWeaponChange;
	public Action<UI_UnitBar>	m_OnClickShowEnhanceTree;
	public Action<UI_UnitBar>	m_OnClickCostumeChange;
    public Action<UI_UnitBar>   onClickEquipmentSet;

	public void Open(UnitModel.Param unit)
	{
		m_Unit = unit;

		m_NameLabel.text	= m_Unit.Name;
		m_WeaponLabel.text	= m_Unit.Weapon.name;
		m_LvLabel.text		= m_Unit.Level.ToString();
		SetupTribe(m_Unit, m_LabelTribe);

		{ // リーダーユニットマーク初期化
			// A unit counts as leader only when its ueId matches the current deck's hand leader,
			// and exactly one of the two marks is shown.
			bool isLeader = (m_Unit.ueId == GlobalDataManager.I.m_Player.CurrentDeck.HandLeaderUnit.ueId);
			m_ObjectLeaderMark.SetActive(isLeader);
			m_ObjectMemberMark.SetActive(!isLeader);
		}

		{ // ユニットリストアイテムを生成
			// Destroys the item left by a previous Open, so repeated calls keep a single list item
			// under the parent.
			if (m_UnitListItem != null)
			{
				Destroy(m_UnitListItem.gameObject);
				m_UnitListItem = null;
			}

			// Resourcesフォルダからロードして生成
			string path = "UI/Prefabs/UI_UnitListItem";
			GameObject listItemObject = Instantiate(Resources.Load(path)) as GameObject;
			listItemObject.transform.parent = m_ParentUnitListItem.transform;
			listItemObject.transform.localScale = Vector3.one;
			listItemObject.transform.localPosition = Vector3.zero;
			m_UnitListItem = listItemObject.GetComponent<UI_UnitListItem>();
			m_UnitListItem.Open(
				m_Unit,
				UI_UnitListItem.ParamShowType.None,
				false, false, false, false, false, false);
			m_UnitListItem.m_OnClick = (UI_UnitListItem item) =>
			{
				Singleton<OutGameManager>.I.Menu.OpenUnitDetail(item.m_Unit);
			};
		}
		
        m_ButtonChangeWeapon.gameObject.SetActive(Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnWeaponChange());
		m_ButtonSoulBoard.gameObject.SetActive(Singleton<GlobalDataManager>.I.m_Tutorial.IsEnableInnUnitEnhance());
		// During the tutorial, index 0 places both buttons at y -3.2; otherwise index 1 moves them
		// down to y -21.2.
		int offset = (Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial()) ? 0 : 1;
		m_ButtonChangeWeapon.transform.localPosition = localChangeWeaponPos[offset];
		m_ButtonSoulBoard.transform.localPosition = localSoulBoardPos[offset];

		if (m_ButtonCostumeChange != null)
		{
            // The costume button appears only outside the tutorial and when card change is open
            // for the player. Exactly one of the two text sprites is shown, chosen by
            // IsCharaChange.
            bool isCostumeChangeShown = !Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial() && Singleton<GlobalDataManager>.I.m_Player.info.isCardChangeOpen;

            m_ButtonCostumeChange.gameObject.SetActive(isCostumeChangeShown);

            if (m_SpriteCostumeTxt != null)
            {
                m_SpriteCostumeTxt.gameObject.SetActive(m_Unit.Card.IsCharaChange);
            }
            if (m_SpriteModelTxt != null)
            {
                m_SpriteModelTxt.gameObject.SetActive(!m_Unit.Card.IsCharaChange);
            }
		}

        m_objEquipmentSetButton.SetActive(!Singleton<GlobalDataManager>.I.m_Tutorial.IsTutorial());
    }

	private void SetupTribe(UnitModel.Param unit, UILabel label)
	{
		var resultList = unit.Card.TribeNames;
		label.text = string.Empty;
		if (resultList.Count < 1) return;

		// Joins the tribe names with line breaks, so names A and B give "A\nB"; an empty list
		// leaves the label blank.
		var indexs = resultList.Select((v, i) => new { v, i });
		foreach (var val in indexs)
		{
			if (0 < val.i) label.text += "\n";
			label.text += val.v;
		}
	}

	#region ボタンコールバック
	private void OnButton(GameObject buttonObj)
	{
		// Dispatches on the clicked object's name, so button names must match these strings
		// exactly; callbacks that are not assigned are skipped.
		switch (buttonObj.name)
		{
		case "Button Weapon Change":
			if (m_OnClickWeaponChange != null) m_OnClickWeaponChange(this);
			break;

		case "Button Show Enhance Tree":
			if (m_OnClickShowEnhanceTree != null) m_OnClickShowEnhanceTree(this);
			break;

		case "Button Costume Change":
			if (m_OnClickCostumeChange != null) m_OnClickCostumeChange(this);
			break;

        case "Button Equipment Set":
            Util.SafeInvoke(this.onClickEquipmentSet, this);
            break;
		}
	}
	#endregion


	/// <summary>
	/// For each button, index 0 holds the tutorial position and index 1 holds the normal position.
	/// </summary>
	private Vector3[] localChangeWeaponPos = { new Vector3(155f, -3.2f, 0f), new Vector3(155f, -21.2f, 0f) };
	private Vector3[] localSoulBoardPos = { new Vector3(259.6f, -3.2f, 0f), new Vector3(259.6f, -21.2f, 0f) };


	/// <summary>
	/// Set by Open and read by the owner's callbacks, which receive this bar.
	/// </summary>
	public UnitModel.Param m_Unit;

	private UI_UnitListItem m_UnitListItem;

}
