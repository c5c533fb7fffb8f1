/*
 * Holds the data for a one-time purchase offer: the gacha id, product and price, plus screen
 * positions and scales for its banner and button. Both scales default to 1, and the id list starts
 * with capacity 8.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>起爆剤ガチャ(韓国用)</summary>
public class OncePurchaseInfoKr
{
	public int gachaId;
	public int num;
	public string productId = string.Empty;
	public string productName = string.Empty;
	public int goX;
	public int goY;
	public string bannerImg = string.Empty;
	public int bannerX;
	public int bannerY;
	public string buttonImg = string.Empty;
	public int buttonX;
	public int buttonY;
	public int offsetY;
	public string price = string.Empty;
	public List<Int32> oncePurchaseIds = new List<Int32>(8);
	public float bannerScale = 1f;
	public float buttonScale = 1f;
}
