/*
 * Gives the shop one Treasure shape for two kinds of offer. GemTreasure wraps an optional
 * GemPurchasableItem and, when it has none, reports an amount of 0 and a Free label. GoldTreasure
 * comes from a fixed list of price and amount pairs.
 */
using System.Collections.Generic;

public class GemTreasure : Treasure {
	private GemPurchasableItem _item;

	public GemTreasure(GemPurchasableItem item) {
		_item = item;
	}

	public GemPurchasableItem item {
		get {
			return _item;
		}
	}

	public override long amount {
		get {
			if (_item != null) {
				return _item.Amount;
			}
			else {
				return 0;
			}
		}
	}

	public override string priceString {
		get {
			if (_item != null) {
				return _item.PurchasableItem.localizedPriceString;
			}
			else {
				return Utils.Translate("Label.Free");
			}
		}
	}

	public override string iconSpriteName {
		get {
			return "icon_gem";
		}
	}
}

public class GoldTreasure : Treasure {
	private long _amount;
	private int _price;

	private GoldTreasure(int price, long amount) {
		_price = price;
		_amount = amount;
	}

	/// <summary>
	/// Larger packs give more per unit of price: 10000 per unit at price 1, 11000 at 5, 12000 at 10
	/// and 13000 at 20 (260000 / 20).
	/// </summary>
	public static GoldTreasure[] List = {
		new GoldTreasure(1, 10000),
		new GoldTreasure(5, 55000),
		new GoldTreasure(10, 120000),
		new GoldTreasure(20, 260000)
	};

	public override long amount {
		get {
			return _amount;
		}
	}

	public override string priceString {
		get {
			return price.ToString();
		}
	}

	public int price {
		get {
			return _price;
		}
	}

	public override string iconSpriteName {
		get {
			return "icon_coin";
		}
	}
}

public abstract class Treasure {
    public abstract long amount { get; }
    public abstract string priceString { get; }
    public abstract string iconSpriteName { get; }
}
