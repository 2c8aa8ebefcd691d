// Stand-in for the Prime31 Google In-App Billing plugin: no store here, purchases fail; only a
// test's call makes them succeed. Answers come through GoogleIABManager's events on the next frame.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>A purchase as the store reports it.</summary>
public class GooglePurchase
{
	public string productId { get; set; }
	/// <summary>The purchase data as JSON text, as the store signed it.</summary>
	public string originalJson { get; set; }
	public string signature { get; set; }
}

/// <summary>A product of the store catalogue.</summary>
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
}

/// <summary>
/// The store. There is none here: billing is reported supported, the catalogue is empty and no
/// purchase goes through, unless a test has called TestSetPurchasesSucceed(true).
/// </summary>
public static class GoogleIAB
{
	/// <summary>Google Play's response code for a general error.</summary>
	private const int RESULT_ERROR = 6;
	/// <summary>Google Play's response code for buying an item that is owned and not consumed.</summary>
	private const int RESULT_ITEM_ALREADY_OWNED = 7;

	private static bool sPurchasesSucceed;
	private static readonly List<GoogleSkuInfo> sCatalogue = new List<GoogleSkuInfo>();
	/// <summary>Purchases made and not consumed yet, by product id.</summary>
	private static readonly Dictionary<string, GooglePurchase> sOwned = new Dictionary<string, GooglePurchase>();
	private static int sOrderCount;

	/// <summary>
	/// Only tests call this; nothing in the program or host does. True makes later purchases
	/// succeed (and their consumption); false restores the unpaid answers.
	/// </summary>
	public static void TestSetPurchasesSucceed(bool succeed)
	{
		sPurchasesSucceed = succeed;
	}

	/// <summary>
	/// Only tests call this; nothing in the program or host does. Sets the store catalogue that
	/// queryInventory reports (empty by default).
	/// </summary>
	public static void TestSetSkus(params GoogleSkuInfo[] skus)
	{
		sCatalogue.Clear();
		sCatalogue.AddRange(skus);
	}

	public static void init(string publicKey)
	{
		PluginCallbacks.NextFrame(GoogleIABManager.OnBillingSupported);
	}

	/// <summary>Reports the purchases not consumed yet and the catalogue entries of the asked skus.</summary>
	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>(sOwned.Values);
		List<GoogleSkuInfo> details = sCatalogue.FindAll(s => Array.IndexOf(skus, s.productId) >= 0);
		PluginCallbacks.NextFrame(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, details));
	}

	public static void purchaseProduct(string sku)
	{
		if (!sPurchasesSucceed)
		{
			PluginCallbacks.NextFrame(() => GoogleIABManager.OnPurchaseFailed("No store here: nothing was bought", RESULT_ERROR));
			return;
		}
		if (sOwned.ContainsKey(sku))
		{
			PluginCallbacks.NextFrame(() => GoogleIABManager.OnPurchaseFailed("Item already owned: " + sku, RESULT_ITEM_ALREADY_OWNED));
			return;
		}
		sOrderCount++;
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("orderId", "stand-in." + sOrderCount);
		data.Add("productId", sku);
		data.Add("purchaseToken", Guid.NewGuid().ToString("N"));
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.originalJson = JsonConvert.SerializeObject(data);
		purchase.signature = "stand-in-signature." + sOrderCount;
		sOwned[sku] = purchase;
		PluginCallbacks.NextFrame(() => GoogleIABManager.OnPurchaseSucceeded(purchase));
	}

	/// <summary>Consumes an owned purchase, so it can be bought again.</summary>
	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (sOwned.TryGetValue(sku, out purchase))
		{
			sOwned.Remove(sku);
			PluginCallbacks.NextFrame(() => GoogleIABManager.OnConsumePurchaseSucceeded(purchase));
		}
		else
		{
			PluginCallbacks.NextFrame(() => GoogleIABManager.OnConsumePurchaseFailed("No purchase of " + sku + " to consume"));
		}
	}
}

#pragma warning disable 0067 // events the stand-in never raises (no store to raise them)
/// <summary>The events through which the store answers.</summary>
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void OnBillingSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void OnPurchaseFailed(string error, int response)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(error, response);
	}

	internal static void OnConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(purchase);
	}

	internal static void OnConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
			consumePurchaseFailedEvent(error);
	}
}
#pragma warning restore 0067
