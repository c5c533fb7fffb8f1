/*
 * Coop-partner selection built on UI_UnitSelectList, where one unit is picked from the current
 * deck's units. Awake places a unit list item under each slot. Open preloads slot 0 and reports
 * the first selected unit, or null, to the caller. The overrides narrow the base list: quest
 * restrictions, saved filters and the favourites setting hide units, exploring units cannot be
 * picked, and only slot 0's cost is checked against the player's maximum.
 */
using UnityEngine;
using System.Collections.Generic;
using Candlelight.UI;
using System;
using System.Linq;

// 協力者選択.
public class UI_UnitCoopList : UI_UnitSelectList
{
	private bool m_IsOpenUnitDetail;

	[SerializeField]
	protected UILabel m_LabelTotalCost;
	[SerializeField]
	protected UILabel m_LabelMaxCost;

	// 各ページ独自UI.
	protected override void Awake()
	{
		base.Awake();
		// Each slot gets its own item, stored at the same index in m_SelectUnitListItems and set
		// slightly forward at z -1.
		foreach (var slot in m_SlotUnits.Select((v, i) => new { v, i }))
		{
			string path = "UI/Prefabs/UI_UnitListItemMP";
			GameObject unitItemObject = Instantiate(Resources.Load(path)) as GameObject;
			unitItemObject.transform.parent = m_SlotUnits[slot.i].transform;
			unitItemObject.transform.localScale = Vector3.one;
			unitItemObject.transform.localPosition = new Vector3(0, 0, -1);

			var item = unitItemObject.GetComponent<UI_UnitListItem>();
			m_SelectUnitListItems[slot.i] = item;
		}

		{ // コストテキスト
			// The label is set only when a child exists at this exact path.
			var costLabel = transform.FindChild("Info Header/Sprite BG/Sprite Cost/Lavel Cost");
			if (costLabel != null)
			{
				costLabel.GetComponent<UILabel>().text = "코스트";
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void Open(UnitModel.Param unit, System.Action<UnitModel.Param> onClose)
	{
		// 表示初期化
		foreach (var item in m_SelectUnits.Select((v, i) => new { v, i }))
		{
			m_SelectUnits[item.i] = null;
		}

		// 選択中のユニットをセット.
		m_SelectUnits[0] = unit;
	
		// A null selection is reported as a default (null) unit; otherwise only the first selected
		// unit is passed on.
		Open(GlobalDataManager.I.m_Player.CurrentDeck.units, (based, selectUnits) =>
		{
				if (onClose != null)
				{
					if (selectUnits == null) onClose(default(UnitModel.Param));
					else onClose(selectUnits[0]);
				}
		});
	}

	protected override bool FilterUnit(UnitModel.Param u)
	{
		bool exceptUnit = false;

		QuestModel.Param questParam = GlobalDataManager.I.m_CurrentQuest;
		// クエスト制限.
		if (questParam.restrict != null && questParam.restrict.MainType > 0)
		{
			QuestRestrict.RestrictMainType mainType = questParam.restrict.MainType;
			switch(mainType)
			{
				// WEAPON_UNIQUE_ONLY hides every unit, while other restriction types test each
				// unit against a new, empty deck.
				case QuestRestrict.RestrictMainType.WEAPON_UNIQUE_ONLY:
					exceptUnit = true;
		            break;
				default:
					DeckModel.Param deck = new DeckModel.Param();
					if (questParam.restrict.IsUnitRestricted(u, deck))
					{
						exceptUnit = true;
					}
					break;
			}
		}
		
		// Each attribute is shifted into the filter enum's range, and a unit matching any selected
		// filter type is hidden. For example, rarity 3 at evolveStep 2 maps to RARE_C + 2 + 5,
		// which is RARE_C + 7.
		bool isfilter = FilterTypes.Contains((ConfigModel.Param.FilterTypeCharacter)u.Card.WeaponType)
						|| FilterTypes.Contains((ConfigModel.Param.FilterTypeCharacter)(u.Card.tribeType1 + (int)ConfigModel.Param.FilterTypeCharacter.TRIBE_NONE - 1))
							|| FilterTypes.Contains((ConfigModel.Param.FilterTypeCharacter)(u.Card.rarity + (int)ConfigModel.Param.FilterTypeCharacter.RARE_C - 1 + ((int)u.Card.evolveStep < 2 ? 0 : 1) * 5))
								|| FilterTypes.Contains((ConfigModel.Param.FilterTypeCharacter)(u.Card.eventType + (int)ConfigModel.Param.FilterTypeCharacter.EVENT_NONE - 1))
									|| FilterTypes.Contains((ConfigModel.Param.FilterTypeCharacter)(u.Card.elementType + (int)ConfigModel.Param.FilterTypeCharacter.ELEMENT_FIRE));
		
		bool filter = isfilter || exceptUnit;

		// お気に入り
		if (GlobalDataManager.I.m_Config.showFavoriteCharaOnly)
		{
			filter = filter || u.Card.favorite == false;
		}

		// A return of true keeps the unit in the list.
		return !filter;
	}

	// 各クラス独自更新
	protected override void UpdateSelectItems()
	{
		base.UpdateSelectItems();

		int max = GlobalDataManager.I.m_Player.status.maxCost;
		// Only slot 0's cost counts; for example, a cost of 12 against a maximum of 10 shows the
		// total in red.
		int current = m_SelectUnits[0] == null ? 0 : m_SelectUnits[0].Cost;
		
		// テキスト更新
		m_LabelTotalCost.text = current.ToString();
		m_LabelMaxCost.text = max.ToString();

		// テキスト色（オーバーすると赤になる）
		bool isLimitOK = (current <= max);
		m_LabelTotalCost.color = isLimitOK ? Color.white : Color.red;
	}

	protected override float GetPlayerScale()
	{
		return 2f;
	}

	// 各クラスによるデッキキャラ位置の取得.
	public override Vector3 GetDeckCharaPos(int index)
	{
		// Returns the same position for every index.
		return new Vector3(-1f, -0.5f, -18.0f);
	}

	// 選択された要素が妥当か.
	protected override bool IsValidSelectUnits()
    {
        return IsValidCost() && !IsEmptySelectUnits();
    }

	// 各ページ独自の選択リスト初期化箇所.
	protected override void SetDeckNo(int deckNo)
	{
		// no deck
	}

	// デッキ変更.
	protected override void ChangeDeck(int deckNo)
	{
		// no deck
	}

	// 選択できるか.
	protected override UI_UnitSelectList.Error IsSelectableItem(UI_UnitListItem item)
	{
		// Units that are exploring are refused with IsInExplore; all other units are selectable.
		if (item.m_Unit.Card.IsInExplore) // 協力者に探索中もいない
		{
			return UI_UnitSelectList.Error.IsInExplore;
		}
		return UI_UnitSelectList.Error.None;
	}

	/// <summary>
	/// Sort and filter choices are read and written directly on the common save data's unit-edit
	/// fields.
	/// </summary>
	protected override ConfigModel.Param.SortTypeCharacter SortType
	{
		get { return GlobalDataManager.I.m_CommonSaveData.sort_v2.unitEditType; }
		set { GlobalDataManager.I.m_CommonSaveData.sort_v2.unitEditType = value; }
	}

	protected override ConfigModel.Param.SortOrder SortOrder
	{
		get { return GlobalDataManager.I.m_CommonSaveData.sort_v2.unitEditOrder; }
		set { GlobalDataManager.I.m_CommonSaveData.sort_v2.unitEditOrder = value; }
	}

	protected override List<ConfigModel.Param.FilterTypeCharacter> FilterTypes
	{
		get { return GlobalDataManager.I.m_CommonSaveData.filter.unitEditFilterTypes; }
		set { GlobalDataManager.I.m_CommonSaveData.filter.unitEditFilterTypes = value; }
	}
	
	protected override UI_UnitListItem.ParamShowType SelectItemShowType
	{
		get { return UI_UnitListItem.ParamShowType.ALL;	}
	}

	// 独自の詳細表示.
	protected override void ShowDetailUnit(UI_UnitListItem item)
	{
		// While the detail view is open, the flag makes CanClose return false; the view's close
		// callback clears the flag and refreshes the stock items.
		m_IsOpenUnitDetail = true;
		Singleton<OutGameManager>.I.Menu.OpenUnitDetail(item.m_Unit, () =>
		{
			m_IsOpenUnitDetail = false;
			UpdateStockItems();
		});
	}

	// 閉じられる時かどうか.
	protected override bool CanClose()
	{
		return !m_IsOpenUnitDetail;
	}
}
