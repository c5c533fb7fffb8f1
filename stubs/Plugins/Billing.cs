// Stand-in for the device's in-app billing (the store the game buys products through): this device takes
// no payment, so every purchase is answered as not paid. Only a test may play a store that charged.
using System;
using System.Collections.Generic;

/// <summary>The store: a purchase is answered with the product id when paid, or an empty id when not.</summary>
public static class Billing
{
	static Func<string, bool> s_Pays = productId => false;
	static readonly List<string> s_Requested = new List<string>();

	/// <summary>The products asked for, in order.</summary>
	public static IList<string> Requested { get { return s_Requested.AsReadOnly(); } }

	/// <summary>Buys a product; onAnswer gets the product id if it was paid for, else an empty id.</summary>
	public static void Purchase(string productId, Action<string> onAnswer)
	{
		s_Requested.Add(productId);
		onAnswer(s_Pays(productId) ? productId : string.Empty);
	}

	/// <summary>For a test: which products the store charges for (null: none, as on this device).</summary>
	public static void SetPaid(Func<string, bool> pays)
	{
		s_Pays = pays ?? (productId => false);
	}

	/// <summary>Back to a store that charges nothing, with no purchases asked.</summary>
	public static void Reset()
	{
		s_Pays = productId => false;
		s_Requested.Clear();
	}
}
