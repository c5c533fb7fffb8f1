/*
 * Moves accessories between the player's inventory and a warehouse. Open fetches the warehouse
 * list, and BuildList draws rows for whichever side is showing. Taps toggle marks up to
 * SELECT_MAX, and OK sends the marked ones to the other side. The response replaces both lists and
 * relinks the player's decks. Close reports once whether any move succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The accessories of the inventory or of a warehouse, for moving them to the other side: a tap
/// marks an accessory, OK moves the marked ones across, the tab switches between the two sides.
/// </summary>
public class UI_AccessoryStorageList : MonoBehaviour
{
	/// <summary>
	/// SELECT_MAX caps the marks, and the count label reads as marked/20.
	/// </summary>
	private const int SELECT_MAX = 20;

	[SerializeField]
	private Transform m_ListRoot;
	[SerializeField]
	private UILabel m_LabelCount;
	[SerializeField]
	private UIButton m_ButtonOK;

	private int m_WarehouseId;
	private int m_InventoryId;
	private bool m_IsStorageSide;
	/// <summary>
	/// Set only after a move request returns, and passed to onClose.
	/// </summary>
	private bool m_IsMoved;
	private Action<bool> m_OnClose;
	private List<AccessoryModel.Param> m_StorageAccessories = new List<AccessoryModel.Param>();
	private readonly List<AccessoryModel.Param> m_SelectAccessories = new List<AccessoryModel.Param>();
	private readonly List<GameObject> m_Items = new List<GameObject>();

	public bool IsStorageSide { get { return m_IsStorageSide; } }
	public List<AccessoryModel.Param> StorageAccessories { get { return m_StorageAccessories; } }

	/// <summary>Opens the inventory side of the warehouse; onClose gets whether anything moved.</summary>
	public void Open(int warehouseId, int inventoryId, Action<bool> onClose)
	{
		m_WarehouseId = warehouseId;
		m_InventoryId = inventoryId;
		m_OnClose = onClose;
		m_IsStorageSide = false;
		var param = new WarehouseListSendParam();
		param.dataType = WarehouseListSendParam.DetailDataType;
		param.warehouseId = warehouseId;
		// The rows are drawn only when the response arrives. Until then the list is empty,
		// although the inventory side is already selected.
		Singleton<UIManager>.I.CommonUI.Request<WarehouseListSendParam, WarehouseListModel>(WarehouseListModel.URL, param, ret =>
		{
			m_StorageAccessories = ret.result.accessoryList;
			BuildList();
		});
	}

	private List<AccessoryModel.Param> CurrentAccessories()
	{
		// The inventory side reads the global player's stockAccessories directly, with no copy.
		return m_IsStorageSide ? m_StorageAccessories : Singleton<GlobalDataManager>.I.m_Player.stockAccessories;
	}

	private void BuildList()
	{
		// Marks are cleared on every rebuild, so switching tabs or finishing a move drops the
		// selection.
		m_SelectAccessories.Clear();
		foreach (var item in m_Items)
		{
			Destroy(item);
		}
		m_Items.Clear();
		List<AccessoryModel.Param> accessories = CurrentAccessories();
		for (int i = 0; i < accessories.Count; i++)
		{
			var row = new GameObject("UI_AccessoryListItem" + i);
			row.transform.parent = m_ListRoot;
			row.transform.localScale = Vector3.one;
			// Rows are stacked 100 units apart downward, in list order.
			row.transform.localPosition = Vector3.down * 100f * i;
			row.AddComponent<UILabel>().text = accessories[i].name;
			row.AddComponent<BoxCollider>();
			var message = row.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnClickItem";
			m_Items.Add(row);
		}
		UpdateCount();
	}

	private void UpdateCount()
	{
		m_LabelCount.text = string.Format("{0}/{1}", m_SelectAccessories.Count, SELECT_MAX);
		m_ButtonOK.isEnabled = m_SelectAccessories.Count > 0;
	}

	void OnClickItem(GameObject itemObj)
	{
		// Rows are built in list order, so a row's index is also its accessory's index. This holds
		// only while the current list is unchanged since the last BuildList.
		AccessoryModel.Param accessory = CurrentAccessories()[m_Items.IndexOf(itemObj)];
		// A marked accessory gets unmarked. An unmarked one is added only below the cap, so a tap
		// with 20 already marked does nothing.
		if (m_SelectAccessories.Remove(accessory) == false && m_SelectAccessories.Count < SELECT_MAX)
		{
			m_SelectAccessories.Add(accessory);
		}
		UpdateCount();
	}

	void OnButton(GameObject buttonObj)
	{
		// The buttons are told apart by GameObject name, and any name not listed closes the
		// window.
		switch (buttonObj.name)
		{
		case "Button OK":
			if (m_SelectAccessories.Count > 0)
			{
				// A copy is sent because BuildList, run after the move, clears
				// m_SelectAccessories.
				RequestMove(new List<AccessoryModel.Param>(m_SelectAccessories));
			}
			break;
		case "Button StorageTab":
			m_IsStorageSide = !m_IsStorageSide;
			BuildList();
			break;
		default:
			Close();
			break;
		}
	}

	/// <summary>Moves the marked accessories between the inventory and the warehouse.</summary>
	private void RequestMove(List<AccessoryModel.Param> accessories)
	{
		var param = new WarehouseMoveAccessorySendParam();
		// From the storage side the move goes from warehouse to inventory; otherwise it goes from
		// inventory to warehouse.
		param.SetupParam(m_IsStorageSide ? m_WarehouseId : m_InventoryId, m_IsStorageSide ? m_InventoryId : m_WarehouseId, accessories);
		Singleton<UIManager>.I.CommonUI.Request<WarehouseMoveAccessorySendParam, WarehouseMoveAccessoryModel>(WarehouseMoveAccessoryModel.URL, param, ret =>
		{
			var player = Singleton<GlobalDataManager>.I.m_Player;
			// Whichever of from or to was the inventory becomes the player's stock, and the other
			// becomes the warehouse list.
			List<AccessoryModel.Param> storage = m_IsStorageSide ? ret.result.fromWarehouse.accessoryList : ret.result.toWarehouse.accessoryList;
			player.stockAccessories = m_IsStorageSide ? ret.result.toWarehouse.accessoryList : ret.result.fromWarehouse.accessoryList;
			m_StorageAccessories = storage;
			// Relinks deck units to the accessory objects in the new stock list.
			player.RefreshDecks();
			m_IsMoved = true;
			BuildList();
		});
	}

	public void Close()
	{
		// The callback is cleared before it is invoked, so it runs at most once even if Close is
		// called again.
		Action<bool> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(m_IsMoved);
		}
	}
}
