/*
 * Fetches the event exchange shops from the server, with the common frontal collider raised until
 * the reply, then builds one row per shop under m_ListRoot. Row order matches m_Shops, so a tapped
 * row's index picks its shop. A server error shows a dialog whose dismissal closes the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of every event exchange shop. A tap opens that shop through the menu; returning from it
/// shows this list again.
/// </summary>
public class UI_TradeShopEventList : MonoBehaviour
{
	private const float ITEM_OFFSET_Y = 180f;

	[SerializeField]
	private Transform m_ListRoot;
	[SerializeField]
	private UILabel m_LabelNotFound;

	private Action m_OnClose;
	private List<TradeShopEventListModel.TradeShopInfo> m_Shops = new List<TradeShopEventListModel.TradeShopInfo>();
	private List<GameObject> m_Rows = new List<GameObject>();

	public List<TradeShopEventListModel.TradeShopInfo> Shops { get { return m_Shops; } }

	public void Open(Action onClose)
	{
		m_OnClose = onClose;
		// The collider is raised before the request and lowered first in the reply, on both the
		// error and success paths.
		Singleton<UIManager>.I.CommonUI.FrontalCollider = true;
		Singleton<NetworkManager>.I.Request<TradeShopEventListModel>(TradeShopEventListModel.URL, (TradeShopEventListModel ret) =>
		{
			Singleton<UIManager>.I.CommonUI.FrontalCollider = false;
			if (ret.Error != App.Network.Error.None)
			{
				Singleton<UIManager>.I.CommonUI.OpenDialog(Dialog.Type.OK, ret.Error, (Dialog.Result r) => Close());
				return;
			}
			m_Shops = ret.result.tradeShopList;
			UpdateView();
		});
	}

	private void UpdateView()
	{
		// Old rows are destroyed before rebuilding so that m_Rows stays index-aligned with
		// m_Shops.
		foreach (var row in m_Rows)
		{
			Destroy(row);
		}
		m_Rows.Clear();
		m_LabelNotFound.gameObject.SetActive(m_Shops.Count == 0);

		for (int i = 0; i < m_Shops.Count; i++)
		{
			string rowText = m_Shops[i].rareItemInfo + "\n" + m_Shops[i].timeInfo;
			var shopRow = UI_Util.CreateListRow("UI_TradeShopEventListItem", m_ListRoot, i, ITEM_OFFSET_Y, "TradeShop", rowText, gameObject, "OnSelectShop");
			m_Rows.Add(shopRow);
		}
	}

	void OnSelectShop(GameObject rowObj)
	{
		// Objects not in m_Rows are ignored.
		int index = m_Rows.IndexOf(rowObj);
		if (index < 0)
		{
			return;
		}
		// The list hides while the shop is open; returning shows it again, closing the shop closes both.
		gameObject.SetActive(false);
		Singleton<OutGameManager>.I.Menu.OpenTradeShop(this, m_Shops[index], () => Close(), () => gameObject.SetActive(true));
	}

	void OnButton(GameObject buttonObj)
	{
		Close();
	}

	public void Close()
	{
		Action onClose = m_OnClose;
		// Cleared before the call so onClose runs at most once, even if the shop and the back
		// button both close the list.
		m_OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
