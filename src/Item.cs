/*
 * Builds a fixed catalogue of four items, each from an id and a long price. The name and
 * description are translated once, at construction, from keys built on the id. FromId finds an
 * item by that id.
 */
using UnityEngine;

public class Item {
	public const string HealSmallId = "medical_herb";
	public const string HealLargeId = "elven_potion";
	public const string HealFullId = "spirit_water";
	public const string ResurrectionId = "goddess_charm";

	private string _id;
	private string _name;
	private string _description;
	private long _price;

	private Item(string id, long price) {
		_id = id;
		_name = Utils.Translate("Item." + id + ".Name");
		_description = Utils.Translate("Item." + id + ".Description");
		_price = price;
	}

	public static readonly Item[] Items = {
		new Item(HealSmallId, 500),
		new Item(HealLargeId, 5000),
		new Item(HealFullId, 50000),
		new Item(ResurrectionId, 100000)
	};

	public string id {
		get {
			return _id;
		}
	}

	public string name {
		get {
			return _name;
		}
	}

	public string spriteName {
		get {
			// Comes from the id on each read, e.g. medical_herb gives item_medical_herb.
			return "item_" + id.ToLower();
		}
	}

	public string description {
		get {
			return _description;
		}
	}

	public long price {
		get {
			return _price;
		}
	}

	/// <summary>
	/// Linear search with an exact, case-sensitive match. An unknown id is logged and returns null,
	/// so callers must check the result.
	/// </summary>
	public static Item FromId(string id) {
		foreach (var item in Items) {
			if (item.id.Equals(id)) {
				return item;
			}
		}
		Debug.Log("Unknown id: " + id);
		return null;
	}
}
