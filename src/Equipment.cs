/*
 * Base for the equipment tables: it holds a translated name, a strength and a price, and gives
 * subclasses shared lookup by id and stepping to the next entry of an ordered list.
 */
using System;
using System.Collections.Generic;

public abstract class Equipment
{
	private string _id;
	private string _name;
	private int _strength;
	private long _price;
	protected Equipment(string id, string name, int strength, long price)
	{
		_id = id;
		_name = Utils.Translate(name);
		_strength = strength;
		_price = price;
	}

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

	public int strength {
		get {
			return _strength;
		}
	}

	public long price {
		get {
			return _price;
		}
	}

	protected static Equipment FindById(string id, List<Equipment> list)
	{
		foreach (var equipment in list) {
			if (equipment.id.Equals(id)) return equipment;
		}
		return null;
	}

	protected static Equipment NextEquipment(Equipment equipment, List<Equipment> list)
	{
		var index = list.IndexOf(equipment);
		// Returns null both when the item is not in the list and when it is the last entry.
		if (index < 0 || index + 1 >= list.Count) return null; 
		return list[index + 1];
	}
}
