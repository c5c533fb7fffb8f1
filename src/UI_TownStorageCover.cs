using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Entrance of the town's weapon storage: two buttons per warehouse the player has. A warehouse
/// opens the weapon list in storage mode, which moves weapons between it and the inventory, or the
/// list of its accessories, which moves those.
/// </summary>
public class UI_TownStorageCover : MonoBehaviour
{
	/// <summary>The player's own inventory, the other side of every move.</summary>
	public const int INVENTORY_ID = 0;

	[SerializeField]
	private Transform m_ButtonRoot;

	private Action<bool> m_OnClose;
	private bool m_IsMoved;
	private UI_WeaponEditList m_WeaponList;
	private UI_AccessoryStorageList m_AccessoryList;

	public int WarehouseNum { get { return Singleton<GlobalDataManager>.I.m_Player.status.maxWeaponWarehouse.Count; } }

	public void Setup(Action<bool> onClose)
	{
		m_OnClose = onClose;
		m_IsMoved = false;
		// Buttons are named "Warehouse1".."WarehouseN" for weapons and "Accessory1".."AccessoryN";
		// their number is the warehouse id.
		for (int i = 0; i < WarehouseNum * 2; i++)
		{
			var storageButton = Instantiate(Resources.Load("UI/Prefabs/UI_TownStorageButton")) as GameObject;
			storageButton.name = (i < WarehouseNum ? "Warehouse" : "Accessory") + (i % WarehouseNum + 1);
			storageButton.transform.parent = m_ButtonRoot;
			storageButton.transform.localScale = Vector3.one;
			storageButton.transform.localPosition = Vector3.down * 120f * i;
			var label = storageButton.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = string.Format("{0} ({1})", storageButton.name, Singleton<GlobalDataManager>.I.m_Player.status.maxWeaponWarehouse[i % WarehouseNum]);
			}
			var message = storageButton.GetComponent<UIButtonMessage>() ?? storageButton.AddComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnButton";
		}
	}

	void OnButton(GameObject buttonObj)
	{
		int warehouseId;
		if (buttonObj.name.StartsWith("Warehouse") && int.TryParse(buttonObj.name.Substring("Warehouse".Length), out warehouseId))
		{
			OpenWarehouse(warehouseId);
			return;
		}
		if (buttonObj.name.StartsWith("Accessory") && int.TryParse(buttonObj.name.Substring("Accessory".Length), out warehouseId))
		{
			OpenAccessoryWarehouse(warehouseId);
			return;
		}
		Close();
	}

	/// <summary>
	/// Opens the weapon list on the given warehouse; this cover waits hidden until it closes.
	/// </summary>
	public void OpenWarehouse(int warehouseId)
	{
		var weaponListObject = Instantiate(Resources.Load("UI/Prefabs/UI_WeaponEditList")) as GameObject;
		weaponListObject.transform.parent = transform.parent;
		weaponListObject.transform.localPosition = Vector3.zero;
		weaponListObject.transform.localScale = Vector3.one;
		m_WeaponList = weaponListObject.GetComponent<UI_WeaponEditList>();
		gameObject.SetActive(false);
		m_WeaponList.OpenStorage(warehouseId, INVENTORY_ID, moved =>
		{
			m_IsMoved |= moved;
			Destroy(m_WeaponList.gameObject);
			m_WeaponList = null;
			gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Opens the accessories of the given warehouse; this cover waits hidden until the list closes.
	/// </summary>
	public void OpenAccessoryWarehouse(int warehouseId)
	{
		var accessoryListObject = Instantiate(Resources.Load("UI/Prefabs/UI_AccessoryStorageList")) as GameObject;
		accessoryListObject.transform.parent = transform.parent;
		accessoryListObject.transform.localPosition = Vector3.zero;
		accessoryListObject.transform.localScale = Vector3.one;
		m_AccessoryList = accessoryListObject.GetComponent<UI_AccessoryStorageList>();
		gameObject.SetActive(false);
		m_AccessoryList.Open(warehouseId, INVENTORY_ID, moved =>
		{
			m_IsMoved |= moved;
			Destroy(m_AccessoryList.gameObject);
			m_AccessoryList = null;
			gameObject.SetActive(true);
		});
	}

	public UI_WeaponEditList WeaponList { get { return m_WeaponList; } }
	public UI_AccessoryStorageList AccessoryList { get { return m_AccessoryList; } }

	public void Close()
	{
		Action<bool> onClose = m_OnClose;
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(m_IsMoved);
		}
	}
}
