/*
 * Both Open overloads store which shop to ask for — a building id with its group id, or id 0 with
 * an event's group id — and call RequestList; UpdateView turns the reply into one UI_TradeShopItem
 * row per item. Tapping a row calls OnSelectItem, which asks for confirmation and then calls
 * RequestTrade. A successful trade updates the held items, calls m_OnTrade, shows the server's
 * message and fetches the list again so counts refresh. The close and return callbacks are cleared
 * before they are used, so the shop ends at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exchange shop of a building or of an event: lists the goods with what each one costs, and
/// trades the tapped one after a confirmation.
/// </summary>
public class UI_TradeShop : MonoBehaviour
{
	private const float ITEM_OFFSET_Y = 160f;

	[SerializeField]
	private UILabel m_LabelTitle;
	[SerializeField]
	private UILabel m_LabelTime;
	[SerializeField]
	private UILabel m_LabelNotFound;
	[SerializeField]
	private Transform m_ListRoot;
	[SerializeField]
	private GameObject m_ButtonReturn;

	private int m_BuildingId;
	private int m_GroupId;
	private Action m_OnClose;
	private Action m_OnReturn;
	private Action m_OnTrade;
	private UI_TradeShopEventList m_EventList;
	private TradeShopListModel.Param m_List;
	private List<UI_TradeShopItem> m_Items = new List<UI_TradeShopItem>();

	/// <summary>
	/// Opens the shop of a building.
	/// </summary>
	public void Open(int buildingId, int groupId, Action onClose)
	{
		m_BuildingId = buildingId;
		m_GroupId = groupId;
		m_OnClose = onClose;
		// A building shop has no return button; only the event-list path turns it on.
		m_OnReturn = null;
		m_ButtonReturn.SetActive(false);
		RequestList();
	}

	/// <summary>
	/// Opens the shop of an event picked in the event list; return goes back to that list.
	/// </summary>
	public void Open(TradeShopEventListModel.TradeShopInfo info, Action onClose, Action onReturn, Action onTrade, UI_TradeShopEventList eventList)
	{
		// An event shop is identified by its group alone, so the building id sent is 0.
		m_BuildingId = 0;
		m_GroupId = info.groupId;
		m_OnClose = onClose;
		m_OnReturn = onReturn;
		m_OnTrade = onTrade;
		m_EventList = eventList;
		// The return button appears only when there is a list to go back to.
		m_ButtonReturn.SetActive(onReturn != null);
		RequestList();
	}

	public UI_TradeShopEventList EventList { get { return m_EventList; } }

	private TradeListSendParam CreateListParam()
	{
		var param = new TradeListSendParam();
		param.bId = m_BuildingId;
		param.groupId = m_GroupId;
		return param;
	}

	private void RequestList()
	{
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<TradeListSendParam, TradeShopListModel>(TradeShopListModel.URL, CreateListParam(), (TradeShopListModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				// A failed list fetch closes the shop once the dialog is dismissed.
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => Close());
				return;
			}
			m_List = ret.result;
			UpdateView();
		});
	}

	private void UpdateView()
	{
		// Rows from an earlier fetch are destroyed first; this also runs after every successful
		// trade.
		foreach (var item in m_Items)
		{
			Destroy(item.gameObject);
		}
		m_Items.Clear();

		m_LabelTitle.text = m_List.title;
		m_LabelTime.text = m_List.timeInfo;
		m_LabelNotFound.gameObject.SetActive(m_List.tradeShopItem.Count == 0);

		for (int i = 0; i < m_List.tradeShopItem.Count; i++)
		{
			var itemObject = Instantiate(Resources.Load("UI/Prefabs/UI_TradeShopItem")) as GameObject;
			itemObject.name = "TradeItem" + i;
			itemObject.transform.parent = m_ListRoot;
			itemObject.transform.localScale = Vector3.one;
			itemObject.transform.localPosition = Vector3.down * ITEM_OFFSET_Y * i;
			var item = itemObject.GetComponent<UI_TradeShopItem>();
			// Adds the row component when the prefab does not have one, so Setup can always be
			// called.
			if (item == null)
			{
				item = itemObject.AddComponent<UI_TradeShopItem>();
			}
			item.Setup(m_List.tradeShopItem[i], OnSelectItem);
			m_Items.Add(item);
		}
	}

	/// <summary>
	/// Current number held of each required item, sent so the server can check the price.
	/// </summary>
	private static List<string> GetNowItems(TradeShopListItemModel.Param item)
	{
		// Returns one entry per requirement, in the same order. For example, requirements [item 3
		// with 7 held, iId -1] give ["7", "0"]. A negative iId, or an item not in stock, counts as
		// 0.
		var nowItems = new List<string>();
		foreach (var req in item.requirement)
		{
			int heldCount = 0;
			if (req.iId >= 0)
			{
				var stock = Singleton<GlobalDataManager>.I.m_Player.stockItems.Find(x => x.iId == req.iId);
				heldCount = stock != null ? stock.num : 0;
			}
			nowItems.Add(heldCount.ToString());
		}
		return nowItems;
	}

	private void OnSelectItem(TradeShopListItemModel.Param item)
	{
		// A remaining count of zero means none are left, and the tap does nothing. A negative
		// count, which the row shows as blank, passes this check.
		if (item.restCount == 0)
		{
			return;
		}
		// Falls back to the item title when no confirm message is given.
		string message = string.IsNullOrEmpty(item.confirmMsg) ? item.itemTitle : item.confirmMsg;
		Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.YesNo, message, (Dialog.Result sel) =>
		{
			if (sel == Dialog.Result.Yes)
			{
				RequestTrade(item);
			}
		});
	}

	private void RequestTrade(TradeShopListItemModel.Param item)
	{
		var param = new TradeCompleteSendParam();
		param.id = item.id;
		param.bId = m_BuildingId;
		param.groupId = m_GroupId;
		param.nowItems = GetNowItems(item);

		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<TradeCompleteSendParam, TradeCompleteModel>(TradeCompleteModel.URL, param, (TradeCompleteModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, null);
				return;
			}
			// Held items are replaced only when the reply includes them; otherwise the local list
			// is kept.
			if (ret.result.items != null)
			{
				Singleton<GlobalDataManager>.I.m_Player.stockItems = ret.result.items;
			}
			if (m_OnTrade != null)
			{
				m_OnTrade();
			}
			// The list is fetched again after OK, so remaining counts reflect the trade.
			Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.result.completeMsg, (Dialog.Result r) => RequestList());
		});
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Button Return":
			// Both callbacks are cleared, so a later Close does nothing and only the return
			// callback decides what happens next.
			Action onReturn = m_OnReturn;
			m_OnReturn = null;
			m_OnClose = null;
			if (onReturn != null) onReturn();
			break;
		default:
			Close();
			break;
		}
	}

	public void Close()
	{
		Action onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}

/// <summary>
/// One row of the exchange shop: the goods, their remaining count and price; a tap selects it.
/// </summary>
public class UI_TradeShopItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_LabelTitle;
	[SerializeField]
	private UILabel m_LabelDescription;
	[SerializeField]
	private UILabel m_LabelRest;
	[SerializeField]
	private UILabel m_LabelPrice;

	private TradeShopListItemModel.Param m_Item;
	private Action<TradeShopListItemModel.Param> m_OnSelect;

	public TradeShopListItemModel.Param Item { get { return m_Item; } }

	public void Setup(TradeShopListItemModel.Param item, Action<TradeShopListItemModel.Param> onSelect)
	{
		m_Item = item;
		m_OnSelect = onSelect;
		if (m_LabelTitle != null) m_LabelTitle.text = item.itemTitle;
		if (m_LabelDescription != null) m_LabelDescription.text = item.itemDescription;
		// A negative remaining count leaves the label empty.
		if (m_LabelRest != null) m_LabelRest.text = item.restCount < 0 ? string.Empty : item.restCount.ToString();
		if (m_LabelPrice != null)
		{
			var price = new System.Text.StringBuilder();
			// Each requirement contributes its GetExtString(true) text followed by its num,
			// separated by spaces: two requirements give "<ext1><num1> <ext2><num2>".
			foreach (var req in item.requirement)
			{
				if (price.Length > 0) price.Append(" ");
				price.Append(req.GetExtString(true)).Append(req.num);
			}
			m_LabelPrice.text = price.ToString();
		}
	}

	void OnClick()
	{
		// Does nothing until Setup has supplied a callback.
		if (m_OnSelect != null)
		{
			m_OnSelect(m_Item);
		}
	}
}
