// Stand-in for the Unibill store kit: no store and no money here. It reads the game's product list
// (<output>/Resources/products.txt), reports ready, and answers unpaid: a purchase fails and a
// restore restores nothing. Only a test's own call (CompletePurchaseForTest, RefundPurchaseForTest)
// completes or refunds a purchase; purchase counts are kept in PlayerPrefs as the store keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public enum PurchaseType
{
	Consumable,
	NonConsumable
}

public class PurchasableItem
{
	public string Id { get; private set; }
	public PurchaseType PurchaseType { get; private set; }
	public string name { get; private set; }
	public string localizedPriceString { get; private set; }

	public PurchasableItem(string id, PurchaseType purchaseType, string name, string localizedPriceString)
	{
		Id = id;
		PurchaseType = purchaseType;
		this.name = name;
		this.localizedPriceString = localizedPriceString;
	}
}

public static class Unibiller
{
#pragma warning disable 0067 // events the game listens to that nothing here raises
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseComplete;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	private static List<PurchasableItem> items = new List<PurchasableItem>();

	/// <summary>
	/// Reads the product list, one "id|Consumable or NonConsumable|name|price" a line ("#" starts a
	/// comment; "{bundle}" in an id is the game's bundle identifier), then reports ready.
	/// </summary>
	public static void Initialise()
	{
		items = new List<PurchasableItem>();
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "products.txt");
		if (!File.Exists(path)) {
			Debug.LogError("Product list not found: " + path);
			if (onBillerReady != null) onBillerReady(UnibillState.CRITICAL_ERROR);
			return;
		}
		foreach (var line in File.ReadAllLines(path)) {
			if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
			var f = line.Split('|');
			var id = f[0].Trim().Replace("{bundle}", MyApplication.BundleIdentifier);
			var type = (PurchaseType)Enum.Parse(typeof(PurchaseType), f[1].Trim());
			items.Add(new PurchasableItem(id, type, f[2].Trim(), f[3].Trim()));
		}
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static PurchasableItem[] AllConsumablePurchasableItems
	{
		get { return items.FindAll(i => i.PurchaseType == PurchaseType.Consumable).ToArray(); }
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return items.Find(i => i.Id == id);
	}

	public static int GetPurchaseCount(string id)
	{
		return PlayerPrefs.GetInt(CountKey(id), 0);
	}

	/// <summary>No payment here: every purchase fails.</summary>
	public static void initiatePurchase(PurchasableItem item)
	{
		Debug.Log("Purchase unpaid: " + item.Id);
		if (onPurchaseFailed != null) onPurchaseFailed(item);
	}

	/// <summary>Raises a completed purchase again for every owned non-consumable, then reports success.</summary>
	public static void restoreTransactions()
	{
		foreach (var item in items) {
			if (item.PurchaseType == PurchaseType.NonConsumable && GetPurchaseCount(item.Id) > 0 && onPurchaseComplete != null) {
				onPurchaseComplete(item);
			}
		}
		if (onTransactionsRestored != null) onTransactionsRestored(true);
	}

	/// <summary>Test only: completes a purchase of the item as if it were paid.</summary>
	public static void CompletePurchaseForTest(string id)
	{
		var item = ItemForTest(id);
		SetCount(id, GetPurchaseCount(id) + 1);
		if (onPurchaseComplete != null) onPurchaseComplete(item);
	}

	/// <summary>Test only: refunds one purchase of the item.</summary>
	public static void RefundPurchaseForTest(string id)
	{
		var item = ItemForTest(id);
		SetCount(id, Math.Max(0, GetPurchaseCount(id) - 1));
		if (onPurchaseRefunded != null) onPurchaseRefunded(item);
	}

	private static PurchasableItem ItemForTest(string id)
	{
		var item = GetPurchasableItemById(id);
		if (item == null) throw new ArgumentException("Unknown product: " + id);
		return item;
	}

	private static string CountKey(string id)
	{
		return "unibill.purchases." + id;
	}

	private static void SetCount(string id, int count)
	{
		PlayerPrefs.SetInt(CountKey(id), count);
	}
}
