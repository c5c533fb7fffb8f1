/*
 * Shows held items as a grid of present icons and can open the item shop over them, hiding itself
 * meanwhile. When the shop closes, its bought and purchased flags are OR-ed into this list's
 * flags, the shop is destroyed, and the list reloads the player's stock and redraws the current
 * tab. Close hands the accumulated flags to m_OnClose once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item pouch: every item the player holds with its count, on tabs. The shop button opens the
/// item shop; closing reports whether anything was bought there.
/// </summary>
public class UI_ItemList : MonoBehaviour
{
	public delegate void OnClose(bool itemBought, bool jewelPurchased);

	public enum TabPage
	{
		rune,
		item,
	}

	private const float ITEM_OFFSET_X = 130f;
	private const int ITEM_PER_LINE = 5;

	[SerializeField]
	private Transform m_ListRoot;
	[SerializeField]
	private UILabel m_LabelNotFound;
	[SerializeField]
	private UILabel m_LabelTab;

	public OnClose m_OnClose;

	private List<ItemModel.Param> m_Items = new List<ItemModel.Param>();
	private List<UI_PresentIcon> m_Icons = new List<UI_PresentIcon>();
	private TabPage m_TabPage;
	private bool m_ItemBought;
	private bool m_JewelPurchased;

	public TabPage CurrentTab { get { return m_TabPage; } }

	public void Open(List<ItemModel.Param> items, TabPage tabPage)
	{
		// A null list becomes empty, so ChangeTab can still filter it.
		m_Items = items ?? new List<ItemModel.Param>();
		ChangeTab(tabPage);
	}

	public void ChangeTab(TabPage tabPage)
	{
		m_TabPage = tabPage;
		m_LabelTab.text = tabPage.ToString();
		foreach (var icon in m_Icons)
		{
			Destroy(icon.gameObject);
		}
		m_Icons.Clear();

		// Only items with a positive count get an icon. An empty result shows the not-found label.
		var shown = m_Items.FindAll(i => i.num > 0);
		m_LabelNotFound.gameObject.SetActive(shown.Count == 0);
		for (int i = 0; i < shown.Count; i++)
		{
			var iconObject = Instantiate(Resources.Load("UI/Prefabs/UI_PresentIcon")) as GameObject;
			iconObject.transform.parent = m_ListRoot;
			iconObject.transform.localScale = Vector3.one;
			// Five icons per row, 130 units apart both ways. Index 7 goes to column 2 and row 1,
			// at (260, -130).
			iconObject.transform.localPosition = new Vector3((i % ITEM_PER_LINE) * ITEM_OFFSET_X, -(i / ITEM_PER_LINE) * ITEM_OFFSET_X, 0f);
			var icon = iconObject.GetComponent<UI_PresentIcon>();
			var info = UI_PresentIcon.ToIconInfo(shown[i]);
			info.name = "x" + shown[i].num;
			icon.SetPresent(info);
			m_Icons.Add(icon);
		}
	}

	void OnButton(GameObject buttonObj)
	{
		switch (buttonObj.name)
		{
		case "Tab Rune": ChangeTab(TabPage.rune); break;
		case "Tab Item": ChangeTab(TabPage.item); break;
		case "Button Shop": OpenShop(); break;
		default: Close(); break;
		}
	}

	private void OpenShop()
	{
		var shopObject = Instantiate(Resources.Load("UI/Prefabs/UI_ItemShop")) as GameObject;
		shopObject.transform.parent = transform.parent;
		shopObject.transform.localPosition = Vector3.zero;
		shopObject.transform.localScale = Vector3.one;
		var shop = shopObject.GetComponent<UI_ItemShop>();
		shop.m_OnClose = (bool itemBought, bool jewelPurchased) =>
		{
			// OR keeps a purchase from an earlier shop visit reported at Close.
			m_ItemBought |= itemBought;
			m_JewelPurchased |= jewelPurchased;
			Destroy(shop.gameObject);
			gameObject.SetActive(true);
			m_Items = Singleton<GlobalDataManager>.I.m_Player.stockItems;
			ChangeTab(m_TabPage);
		};
		gameObject.SetActive(false);
	}

	public void Close()
	{
		OnClose onClose = m_OnClose;
		// Cleared before the call, so a second Close does nothing.
		m_OnClose = null;
		if (onClose != null)
		{
			onClose(m_ItemBought, m_JewelPurchased);
		}
	}
}
