/*
 * Keeps sixteen spirit kinds in a static table. Each has translated name, title and description, a
 * rarity, a gauge speed, and optionally a damage formula and an overlay accessory. Only the first
 * eight entries have a DamageParameter, so only they pass CanGiveDamage. Damage reads the hero's
 * level and this spirit's count from GameData.Instance, then applies the monster's matchups.
 */
using UnityEngine;

public class Spirit {
	public const string FireId = "Fire";
	public const string IceId = "Ice";
	public const string WindId = "Wind";
	public const string ThunderId = "Thunder";
	public const string ShiefId = "Shief";
	public const string GorillaId = "Gorilla";
	public const string BombId = "Bomb";
	public const string DragonId = "Dragon";
	public const string DefenseUpId = "Defense_Up";
	public const string AttackUpId = "Attack_Up";
	public const string ShadowId = "Shadow";
	public const string LightId = "Light";
	public const string DefenseDownId = "Defense_Down";
	public const string AttackDownId = "Attack_Down";
	public const string ConfusionId = "Confusion";
	public const string TimeId = "Time";

	public const float BGAlphaOn = 0.85f;
	public const float BGAlphaOff = 0.1f;

	private string _id;
	private string _name;
	public string _title;
	private string _description;
	private int _rarity;
	private DamageParameter _damageParameter;
	private float _gaugeSpeed;
	private Accessory _accessory;

	#region Damage parameter

	private class DamageParameter {
		private float heroEffect;
		private float spiritEffect;
		private float scale;
		private float offset;
		private float range;

		public DamageParameter(float heroEffect, float spiritEffect, float scale, float offset, float range) {
			this.heroEffect = heroEffect;
			this.spiritEffect = spiritEffect;
			this.scale = scale;
			this.offset = offset;
			this.range = range;
		}

		public int CalculateDamage(Monster monster, Spirit spirit, ref bool isCritical) {
			var level = GameData.Instance.level.level;
			var spiritCount = GameData.Instance.CountSpirit(spirit);
			// The formula is (level * heroEffect + spiritCount ^ spiritEffect) * scale + offset.
			// Fire is (0.1, 2.0, 10, 0); at hero level 10 with 3 Fire spirits it gives (1 + 9) *
			// 10 + 0 = 100 before the random spread.
			var damage = (level * heroEffect + Mathf.Pow(spiritCount, spiritEffect)) * scale + offset;
			// The spread is a symmetric multiplier. Fire's 0.3 draws from 0.7 to 1.3, so the 100
			// above ends at about 70 to 130 after Floor. The local shadows the field, hence
			// this.range.
			var range = Random.Range(1.0f - this.range, 1.0f + this.range);
			var d = (int)Mathf.Floor(damage * range);
			// The flag is cleared first, so the caller's earlier value never leaks into the
			// result.
			isCritical = false;
			// A good matchup doubles the damage, sets the flag and takes priority. A bad matchup
			// halves it with integer division, so 131 becomes 65.
			if (monster.IsGoodEffectiveSpirit(spirit)) {
				d *= 2;
				isCritical = true;
			}
			else if (monster.IsBadEffectiveSpirit(spirit)) {
				d /= 2;
			}
			return d;
		}
	}

	#endregion
	#region Accessory

	/// <summary>
	/// Holds display data for an overlay sprite. The short constructor places it at the default
	/// offset (44, -38).
	/// </summary>
	public class Accessory {
		private string _spriteName;
		private int _rotationZ;
		private Color _color;
		private float _positionX = 44.0f;
		private float _positionY = -38.0f;
		public Accessory(string spriteName, int rotationZ, Color color, float positionX, float positionY) {
			_spriteName = spriteName;
			_rotationZ = rotationZ;
			_color = color;
			_positionX = positionX;
			_positionY = positionY;
		}
		public Accessory(string spriteName, int rotationZ, Color color) : this(spriteName, rotationZ, color, 44.0f, -38.0f) {
		}
		public string spriteName {
			get {
				return _spriteName;
			}
		}
		public int rotationZ {
			get {
				return _rotationZ;
			}
		}
		public Color color {
			get {
				return _color;
			}
		}
		public float positionX {
			get {
				return _positionX;
			}
		}
		public float positionY {
			get {
				return _positionY;
			}
		}
	}

	#endregion

	/// <summary>
	/// Keys are built from the id, e.g. Fire reads Spirit.Fire.Name, Spirit.Fire.Title and
	/// Spirit.Fire.Description.
	/// </summary>
	private Spirit(string id, int rarity, float gaugeSpeed, DamageParameter damageParameter, Accessory accessory) {
		_id = id;
		_name = Utils.Translate("Spirit." + id + ".Name");
		_title = Utils.Translate("Spirit." + id + ".Title");
		_description = Utils.Translate("Spirit." + id + ".Description");
		_rarity = rarity;
		_gaugeSpeed = gaugeSpeed;
		_damageParameter = damageParameter;
		_accessory = accessory;
	}

	/// <summary>
	/// IndexOfSpirit returns positions in this array, so the order matters. The first eight entries
	/// have a DamageParameter and a null accessory; the other eight have no DamageParameter.
	/// </summary>
	public static readonly Spirit[] Spirits = {
		new Spirit(FireId, 1, 0.1f, new DamageParameter(0.1f, 2.0f, 10f, 0f, 0.3f), null),
		new Spirit(IceId, 1, 0.09f, new DamageParameter(0.1f, 2.2f, 8f, 5f, 0.2f), null),
		new Spirit(WindId, 1, 0.08f, new DamageParameter(0.1f, 1.8f, 13f, 0f, 0.1f), null),
		new Spirit(ThunderId, 1, 0.07f, new DamageParameter(0.1f, 3.1f, 3f, 20f, 0.05f), null),
		new Spirit(ShiefId, 1, 0.05f, new DamageParameter(0.1f, 1.5f, 4f, 7f, 0.15f), null),
		new Spirit(GorillaId, 2, 0.04f, new DamageParameter(0.9f, 2.75f, 3f, 50f, 0.5f), null),
		new Spirit(BombId, 2, 0.03f, new DamageParameter(0.5f, 2.5f, 7f, 75f, 0.75f), null),
		new Spirit(DragonId, 3, 0.02f, new DamageParameter(0.7f, 3f, 7f, 100f, 0.25f), null),
		new Spirit(AttackUpId, 1, 0.04f, null, new Accessory("big_arrow", 0, new Color(1.0f, 0.114f, 0.145f, 1.0f))),
		new Spirit(DefenseUpId, 1, 0.04f, null, new Accessory("big_arrow", 0, new Color(1.0f, 0.114f, 0.145f, 1.0f))),
		new Spirit(ShadowId, 2, 0.03f, null, new Accessory("big_arrow", 0, new Color(1.0f, 0.114f, 0.145f, 1.0f))),
		new Spirit(LightId, 3, 0.02f, null, null),
		new Spirit(AttackDownId, 1, 0.04f, null, new Accessory("big_arrow", 180, new Color(0.161f, 0.671f, 0.886f, 1.0f), 14.0f, 8.0f)),
		new Spirit(DefenseDownId, 1, 0.04f, null, new Accessory("big_arrow", 180, new Color(0.161f, 0.671f, 0.886f, 1.0f), 14.0f, 8.0f)),
		new Spirit(ConfusionId, 2, 0.03f, null, new Accessory("confusion", 0, new Color(0.757f, 48.0f / 255.0f, 0.757f, 1.0f))),
		new Spirit(TimeId, 3, 0.02f, null, new Accessory("sand_clock", 0, new Color(251.0f / 255.0f, 176.0f / 255.0f, 59.0f / 255.0f, 1.0f)))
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

	public string title {
		get {
			return _title;
		}
	}

	public string description {
		get {
			return _description;
		}
	}

	public int rarity {
		get {
			return _rarity;
		}
	}

	public string rarityStar {
		get {
			var star = Utils.Translate("RarityStar");
			// Starts with one star, and the loop adds rarity + 1 more, so rarity 1 gives 3 stars,
			// 2 gives 4 and 3 gives 5.
			var buff = star;
			for (var i = 1; i < (rarity + 2); i++) {
				buff += star;
			}
			return buff;
		}
	}

	public string rarityString {
		get {
			// Any rarity other than 1 or 2 gets the SS Rare label.
			if (rarity == 1) {
				return Utils.Translate("Rare");
			}
			else if (rarity == 2) {
				return Utils.Translate("S Rare");
			}
			else {
				return Utils.Translate("SS Rare");
			}
		}
	}

	public string spriteName {
		get {
			// The id is lowercased, so Defense_Up gives icon_spirit_defense_up.
			return "icon_spirit_" + id.ToLower();
		}
	}

	public bool CanGiveDamage() {
		return _damageParameter != null;
	}
	/// <summary>
	/// Spirits without a DamageParameter log an error, return 0 and leave isCritical unchanged, so
	/// check CanGiveDamage first.
	/// </summary>
	public int CalculateDamage(Monster monster, ref bool isCritical) {
		if (_damageParameter == null) {
			Debug.LogError("This spirit can not give damage:" + id);
			return 0;
		}
		return _damageParameter.CalculateDamage(monster, this, ref isCritical);
	}


	public float gaugeSpeed {
		get {
			return _gaugeSpeed;
		}
	}

	public Accessory accessory {
		get {
			return _accessory;
		}
	}

	/// <summary>
	/// Exact, case-sensitive match on id. An unknown id logs an error and returns null.
	/// </summary>
	public static Spirit FindById(string id) {
		foreach (var item in Spirits) {
			if (item.id.Equals(id)) {
				return item;
			}
		}
		Debug.LogError("Unknown Id: " + id);
		return null;
	}

	/// <summary>
	/// Array.IndexOf uses default equality, which compares references here. A spirit not in Spirits
	/// gives -1.
	/// </summary>
	public static int IndexOfSpirit(Spirit spirit) {
		return System.Array.IndexOf(Spirits, spirit);
	}
}
