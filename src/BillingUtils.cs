/*
 * Wraps the Unibill purchasing library in a persistent singleton that sells gem packs and an
 * ad-free unlock. Start subscribes the result handlers and then initialises Unibill. OnReady
 * stores the reported state, and on SUCCESS Setup builds the gem list from consumable items whose
 * names parse as "Gem N". Purchases are only started here; their outcomes arrive later through the
 * callbacks. Those callbacks toggle the ad banner or add or remove gems through GameData.
 */
using UnityEngine;

public class BillingUtils : MonoBehaviour {
	/// <summary>
	/// Awake assigns this, so Instance falls back to Utils.FindToGenerate only when it is read
	/// before any Awake has run.
	/// </summary>
	private static BillingUtils _instance;

	private static string PurchasableIdAdFree = "com.galrinor.touchquest.adfree";
	private static string PurchasableIdGemPrefix = "com.galrinor.touchquest.gem";

	private UnibillState _state;
	/// <summary>
	/// Stays null until Setup runs after a SUCCESS ready state, so GemItems returns null before
	/// then.
	/// </summary>
	private GemPurchasableItem[] _gemItems;

	public static BillingUtils Instance {
		get {
			if (_instance == null) {
				_instance = Utils.FindToGenerate<BillingUtils> ();
			}
			return _instance;
		}
	}

	void Awake () {
		_instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Start () {
		Debug.Log ("BillingUtils.Start");

		// Handlers are attached before Initialise so that a ready event raised during
		// initialisation still reaches OnReady.
		Unibiller.onBillerReady += OnReady;
		Unibiller.onPurchaseCancelled += OnPurchaseCancelled;
		Unibiller.onPurchaseFailed += OnPurchaseFailed;
		Unibiller.onPurchaseRefunded += OnPurchaseRefunded;
		Unibiller.onTransactionsRestored += OnTransactionsRestored;
		Unibiller.onPurchaseComplete += OnPurchaseComplete;

		Unibiller.Initialise ();
	}

	void OnReady (UnibillState state) {
		Debug.Log ("BillingUtils OnReady:" + state);
		_state = state;
		if (IsPrepared) {
			Setup ();
		}
	}

	private void Setup () {
		PurchasableItem[] consumableItems = Unibiller.AllConsumablePurchasableItems;
		var gemItems = new System.Collections.Generic.List<GemPurchasableItem> ();
		foreach (PurchasableItem item in consumableItems) {
			GemPurchasableItem gemItem = new GemPurchasableItem (item);
			// Names that do not parse give -1, and "Gem 0" gives 0, so neither is offered for
			// sale.
			if (gemItem.Amount > 0) {
				gemItems.Add (gemItem);
			}
		}
		_gemItems = gemItems.ToArray ();
		System.Array.Sort (_gemItems, delegate (GemPurchasableItem item1, GemPurchasableItem item2) {
			// Sorts ascending by gem count, so amounts 500, 50, 100 end up as 50, 100, 500.
			return (item1.Amount - item2.Amount);
		});
	}

	public bool IsPrepared {
		get {
			return (_state == UnibillState.SUCCESS);
		}
	}

	public GemPurchasableItem[] GemItems {
		get {
			return _gemItems;
		}
	}

	public void PurchaseGem (GemPurchasableItem item) {
		PurchasableItem purchasable = item.PurchasableItem;
		Debug.Log ("Start Purchase Gem:" + purchasable.Id);
		// Returns right away; success, cancel or failure is reported later through the matching
		// handler below.
		Unibiller.initiatePurchase (purchasable);
	}

	public void PurchaseRemoveAd () {
		PurchasableItem purchasable = Unibiller.GetPurchasableItemById (PurchasableIdAdFree);
		// GetPurchasableItemById gives null when the id is not in the catalogue, so the method
		// logs and starts no purchase.
		if (purchasable == null) {
			Debug.LogError ("RemoveAd Item Not Found:" + PurchasableIdAdFree);
			return;
		}
		Debug.Log ("Start Purchase Ad Free");
		Unibiller.initiatePurchase (purchasable);
	}

	public void RestoreTransactions () {
		Unibiller.restoreTransactions ();
	}

	public bool IsRemoveAdPurchased {
		get {
			return Unibiller.GetPurchaseCount (PurchasableIdAdFree) > 0;
		}
	}

	void OnPurchaseCancelled (PurchasableItem item) {
		Debug.Log ("OnPurchaseCancelled:" + item.Id);
	}

	void OnPurchaseFailed (PurchasableItem item) {
		Debug.Log ("OnPurchaseFailed:" + item.Id);
	}

	void OnPurchaseRefunded (PurchasableItem item) {
		Debug.Log ("OnPurchaseRefunded:" + item.Id);
		if (PurchasableIdAdFree.Equals (item.Id)) {
			// The banner comes back only when the purchase count for the ad-free id has dropped to
			// zero.
			if (!IsRemoveAdPurchased) {
				TQPlugin.ToggleAdBanner (true);
			}
		} else if (item.Id.StartsWith (PurchasableIdGemPrefix)) {
			// The gem count is parsed again from the item name, in the same way as for a completed
			// purchase.
			GameData.Instance.RemoveGems (new GemPurchasableItem (item));
		}
	}

	void OnTransactionsRestored (bool success) {
		Debug.Log ("OnTransactionsRestored:" + success);
	}

	void OnPurchaseComplete (PurchasableItem item) {
		Debug.Log ("OnPurchaseComplete:" + item.Id);
		if (PurchasableIdAdFree.Equals (item.Id)) {
			if (IsRemoveAdPurchased) {
				TQPlugin.ToggleAdBanner (false);
			}
		} else if (item.Id.StartsWith (PurchasableIdGemPrefix)) {
			GameData.Instance.AddGems (new GemPurchasableItem (item));
		}
		// Plays for every completed purchase, including ids that match neither branch above.
		StartCoroutine (AudioManager.PlayClip ("purchaseTreasure", false));
	}
}


/// <summary>
/// Pairs a store item with the gem count parsed from its name. A name that is null or does not
/// parse gives an Amount of -1.
/// </summary>
public class GemPurchasableItem {
	private PurchasableItem _item;
	private int _amount;

	public GemPurchasableItem (PurchasableItem item) {
		_item = item;
		string prefix = "Gem ";
		// For "Gem 100", Replace leaves "100" and TryParse sets _amount to 100. When parsing
		// fails, the else branch overwrites the 0 that TryParse wrote with -1.
		if ((item.name != null) && item.name.StartsWith (prefix) && int.TryParse (item.name.Replace (prefix, string.Empty), out _amount)) {
		} else {
			Debug.LogError ("Unknown Item:" + item.name);
			_amount = -1;
		}
	}

	public PurchasableItem PurchasableItem {
		get {
			return _item;
		}
	}

	public int Amount {
		get {
			return _amount;
		}
	}
}
