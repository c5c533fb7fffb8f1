using System;
using UnityEngine;

/// <summary>
/// Receives the store's answer to a purchase: the product id bought, or an empty id when nothing was
/// bought.
/// </summary>
public class ShopReceiver : Singleton<ShopReceiver>
{
	public Action<string> m_OnBuyItem;
	public Action<string> m_OnBuyOncePurchaseItemKr;

	public void OnBuyItem(string productId)
	{
		if (m_OnBuyItem != null)
		{
			m_OnBuyItem(productId);
		}
		if (m_OnBuyOncePurchaseItemKr != null)
		{
			m_OnBuyOncePurchaseItemKr(productId);
		}
	}
}
