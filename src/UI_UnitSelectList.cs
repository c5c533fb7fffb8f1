using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the screens that pick units from the player's units: the stock list (sorted and
/// filtered), the slots the picked units go into, and OK / cancel. A tap on a stock unit puts it
/// in the first free slot, or takes it out again; a tap on a slot empties it. OK reports the
/// slots once the page's own check passes; cancel reports null. Pages (deck edit, sale, co-op
/// helper) override the checks, the sort keys and what a unit's detail shows.
/// </summary>
public class UI_UnitSelectList : MonoBehaviour
{
	public enum Error
	{
		None,
		IsInExplore,
		IsFavorite,
		IsInDeck,
		SlotFull,
	}

	private const string ITEM_PREFAB_PATH = "UI/Prefabs/UI_UnitListItem";
	private const float ITEM_SPACE = 140f;
	private const int ITEM_PER_LINE = 5;
	private const int SELECT_MAX = 10;

	[SerializeField]
	protected GameObject[] m_SlotUnits = new GameObject[0];
	[SerializeField]
	protected Transform m_StockRoot;
	[SerializeField]
	protected UILabel m_LabelDeckName;
	[SerializeField]
	protected UILabel m_LabelSort;
	[SerializeField]
	protected UIButton m_ButtonOK;

	protected UnitModel.Param[] m_SelectUnits = new UnitModel.Param[0];
	protected UI_UnitListItem[] m_SelectUnitListItems = new UI_UnitListItem[0];
	protected List<UI_UnitListItem> m_StockUnitListItems = new List<UI_UnitListItem>();
	protected List<UnitModel.Param> m_BaseUnits = new List<UnitModel.Param>();
	protected int m_DeckNo;

	private Action<bool, UnitModel.Param[]> m_OnClose;

	public UnitModel.Param[] SelectUnits { get { return m_SelectUnits; } }
	public List<UI_UnitListItem> StockItems { get { return m_StockUnitListItems; } }

	protected virtual void Awake()
	{
		EnsureSlots();
	}

	/// <summary>How many units can be picked: one per slot, or SELECT_MAX on a page without slots.</summary>
	protected virtual int SelectMax
	{
		get { return m_SlotUnits.Length > 0 ? m_SlotUnits.Length : SELECT_MAX; }
	}

	/// <summary>One selection and one slot item per pick.</summary>
	private void EnsureSlots()
	{
		if (m_SelectUnits.Length != SelectMax)
		{
			Array.Resize(ref m_SelectUnits, SelectMax);
		}
		if (m_SelectUnitListItems.Length != SelectMax)
		{
			Array.Resize(ref m_SelectUnitListItems, SelectMax);
		}
	}

	protected virtual void OnDestroy()
	{
		m_OnClose = null;
	}

	/// <summary>
	/// Opens the list over baseUnits. onClose gets (true, the slots) after OK, or (false, null)
	/// after cancel.
	/// </summary>
	public void Open(List<UnitModel.Param> baseUnits, Action<bool, UnitModel.Param[]> onClose)
	{
		m_BaseUnits = baseUnits ?? new List<UnitModel.Param>();
		m_OnClose = onClose;
		gameObject.SetActive(true);
		EnsureSlots();
		SetDeckNo(Singleton<GlobalDataManager>.I.m_Player.status.deckNo);
		UpdateStockItems();
		UpdateSelectItems();
	}

	#region Page hooks

	/// <summary>Whether a unit is shown in the stock list.</summary>
	protected virtual bool FilterUnit(UnitModel.Param u)
	{
		return u != null && u.Card != null;
	}

	protected virtual Error IsSelectableItem(UI_UnitListItem item)
	{
		return Error.None;
	}

	protected virtual bool IsValidSelectUnits()
	{
		return !IsEmptySelectUnits();
	}

	/// <summary>Fills the slots from the deck of that number (pages without decks ignore it).</summary>
	protected virtual void SetDeckNo(int deckNo)
	{
		m_DeckNo = deckNo;
	}

	protected virtual void ChangeDeck(int deckNo)
	{
		SetDeckNo(deckNo);
		UpdateSelectItems();
		UpdateStockItems();
	}

	protected virtual bool CanClose()
	{
		return true;
	}

	protected virtual void ShowDetailUnit(UI_UnitListItem item)
	{
		Singleton<OutGameManager>.I.Menu.OpenUnitDetail(item.m_Unit, UpdateStockItems);
	}

	protected virtual float GetPlayerScale()
	{
		return 1f;
	}

	/// <summary>Where the character of a slot stands.</summary>
	public virtual Vector3 GetDeckCharaPos(int index)
	{
		return m_SlotUnits[index].transform.position;
	}

	protected virtual ConfigModel.Param.SortTypeCharacter SortType
	{
		get { return Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.unitEditType; }
		set { Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.unitEditType = value; }
	}

	protected virtual ConfigModel.Param.SortOrder SortOrder
	{
		get { return Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.unitEditOrder; }
		set { Singleton<GlobalDataManager>.I.m_CommonSaveData.sort_v2.unitEditOrder = value; }
	}

	protected virtual List<ConfigModel.Param.FilterTypeCharacter> FilterTypes
	{
		get { return Singleton<GlobalDataManager>.I.m_CommonSaveData.filter.unitEditFilterTypes; }
		set { Singleton<GlobalDataManager>.I.m_CommonSaveData.filter.unitEditFilterTypes = value; }
	}

	protected virtual UI_UnitListItem.ParamShowType SelectItemShowType
	{
		get { return UI_UnitListItem.ParamShowType.Level; }
	}

	#endregion

	#region Views

	/// <summary>
	/// Rebuilds the stock list: filtered, sorted, with the picked units marked.
	/// </summary>
	protected void UpdateStockItems()
	{
		foreach (var item in m_StockUnitListItems)
		{
			Destroy(item.gameObject);
		}
		m_StockUnitListItems.Clear();

		var units = Sort(m_BaseUnits.Where(FilterUnit));
		int index = 0;
		foreach (var unit in units)
		{
			var itemObj = Instantiate(Resources.Load(ITEM_PREFAB_PATH)) as GameObject;
			itemObj.name = "UI_UnitListItem" + index;
			itemObj.transform.parent = m_StockRoot;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = new Vector3((index % ITEM_PER_LINE) * ITEM_SPACE, -(index / ITEM_PER_LINE) * ITEM_SPACE, 0f);
			var item = itemObj.GetComponent<UI_UnitListItem>();
			item.Open(unit, SelectItemShowType, Array.IndexOf(m_SelectUnits, unit) >= 0, false, false, false, false);
			item.m_OnClick = OnClickStockItem;
			m_StockUnitListItems.Add(item);
			index++;
		}
		if (m_LabelSort != null)
		{
			m_LabelSort.text = SortType.ToString();
		}
	}

	private IEnumerable<UnitModel.Param> Sort(IEnumerable<UnitModel.Param> units)
	{
		Func<UnitModel.Param, int> key;
		switch (SortType)
		{
		case ConfigModel.Param.SortTypeCharacter.Level: key = u => u.Level; break;
		case ConfigModel.Param.SortTypeCharacter.Rare: key = u => u.Card.rarity; break;
		case ConfigModel.Param.SortTypeCharacter.Cost: key = u => u.Cost; break;
		default: key = u => (int)u.UcId; break;
		}
		return SortOrder == ConfigModel.Param.SortOrder.ASC ? units.OrderBy(key) : units.OrderByDescending(key);
	}

	/// <summary>
	/// Shows the picked units in their slots.
	/// </summary>
	protected virtual void UpdateSelectItems()
	{
		for (int i = 0; i < Math.Min(m_SlotUnits.Length, m_SelectUnits.Length); i++)
		{
			var item = m_SelectUnitListItems[i];
			if (item == null)
			{
				var itemObj = Instantiate(Resources.Load(ITEM_PREFAB_PATH)) as GameObject;
				itemObj.transform.parent = m_SlotUnits[i].transform;
				itemObj.transform.localScale = Vector3.one;
				itemObj.transform.localPosition = Vector3.zero;
				item = itemObj.GetComponent<UI_UnitListItem>();
				m_SelectUnitListItems[i] = item;
			}
			item.Open(m_SelectUnits[i], UI_UnitListItem.ParamShowType.ALL, false, true, i == 0, false, false);
			int slot = i;
			item.m_OnClick = x => OnClickSlot(slot);
		}
		if (m_ButtonOK != null)
		{
			m_ButtonOK.isEnabled = IsValidSelectUnits();
		}
	}

	#endregion

	#region Selection

	private void OnClickStockItem(UI_UnitListItem item)
	{
		int index = Array.IndexOf(m_SelectUnits, item.m_Unit);
		if (index >= 0)
		{
			m_SelectUnits[index] = null;
			item.SetSelect(false);
			UpdateSelectItems();
			return;
		}
		Error error = IsSelectableItem(item);
		if (error != Error.None)
		{
			Debug.Log("UI_UnitSelectList: cannot select, " + error);
			return;
		}
		int free = Array.IndexOf(m_SelectUnits, null);
		if (free < 0)
		{
			return;
		}
		m_SelectUnits[free] = item.m_Unit;
		item.SetSelect(true);
		UpdateSelectItems();
	}

	/// <summary>Puts the stock unit shown at index into the selection, as a tap would.</summary>
	public void SelectStockItem(int index)
	{
		OnClickStockItem(m_StockUnitListItems[index]);
	}

	private void OnClickSlot(int slot)
	{
		UnitModel.Param unit = m_SelectUnits[slot];
		if (unit == null)
		{
			return;
		}
		m_SelectUnits[slot] = null;
		var stock = m_StockUnitListItems.Find(i => i.m_Unit == unit);
		if (stock != null)
		{
			stock.SetSelect(false);
		}
		UpdateSelectItems();
	}

	protected bool IsEmptySelectUnits()
	{
		return m_SelectUnits.All(u => u == null);
	}

	/// <summary>Whether the picked units fit in the player's cost limit.</summary>
	protected bool IsValidCost()
	{
		int cost = m_SelectUnits.Where(u => u != null).Sum(u => u.Cost);
		return cost <= Singleton<GlobalDataManager>.I.m_Player.status.maxCost;
	}

	#endregion

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button OK":
			if (IsValidSelectUnits())
			{
				Finish(true);
			}
			break;
		case "Button Left":
			ChangeDeck(m_DeckNo - 1);
			break;
		case "Button Right":
			ChangeDeck(m_DeckNo + 1);
			break;
		case "Button Sort":
			SortOrder = SortOrder == ConfigModel.Param.SortOrder.ASC ? ConfigModel.Param.SortOrder.DESC : ConfigModel.Param.SortOrder.ASC;
			UpdateStockItems();
			break;
		case "Button Detail":
			var selected = m_SelectUnitListItems.FirstOrDefault(i => i != null && i.m_Unit != null);
			if (selected != null)
			{
				ShowDetailUnit(selected);
			}
			break;
		default:
			if (CanClose())
			{
				Finish(false);
			}
			break;
		}
	}

	/// <summary>Reports the choice; after OK the list stays open for its page to close or keep.</summary>
	private void Finish(bool decided)
	{
		Action<bool, UnitModel.Param[]> onClose = m_OnClose;
		if (!decided)
		{
			m_OnClose = null;
		}
		if (onClose != null)
		{
			onClose(decided, decided ? m_SelectUnits : null);
		}
	}
}
