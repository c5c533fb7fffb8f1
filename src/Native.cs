using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's calls to the device (store, clipboard, game services, install referrer). This build runs on
/// a desktop device: purchases go to its store, and the services it lacks answer "not connected".
/// </summary>
public static class Native
{
	public enum PurchaseType
	{
		STORE = 0,
		INHOUSE = 1,
	}

	/// <summary>The last text put on the clipboard.</summary>
	public static string Clipboard { get; private set; }

	/// <summary>How purchases are made on this device: a desktop build sells nothing through a store.</summary>
	public static int GetPurchaseType()
	{
		return (int)PurchaseType.STORE;
	}

	/// <summary>Starts buying a product in the store; its answer goes to ShopReceiver (empty: nothing bought).</summary>
	public static void RequestPurchase(string itemName, string productId, string url, string userIdHash)
	{
		Debug.Log(string.Format("purchase {0} ({1})", itemName, productId));
		Billing.Purchase(productId, Singleton<ShopReceiver>.I.OnBuyItem);
	}

	/// <summary>Asks the store for purchases not yet delivered; there are none without a store.</summary>
	public static void RestorePurchasedItem(bool isManual)
	{
		if (isManual)
		{
			Singleton<ShopReceiver>.I.OnBuyItem(string.Empty);
		}
	}

	public static void PostClipboard(string text)
	{
		Clipboard = text;
	}

	/// <summary>Passes the install referrer to the app browser; a desktop install has none.</summary>
	public static void CheckReferrerSendToAppBrowser()
	{
	}

	/// <summary>Sends the advertising id with the user id; a desktop device has no advertising id.</summary>
	public static void SendIdfaOrAdidWithUid(string uid, bool isForce)
	{
	}

	/// <summary>Gives items that a store promotion granted; there are none without a store.</summary>
	public static void checkAndGivePromotionItems()
	{
	}

	public static void goGooglePlayGamesSignInForce()
	{
		Singleton<NativeReceiver>.I.OnGooglePlaySignIn(false);
	}

	public static void applicationQuit()
	{
		Application.Quit();
	}
}
