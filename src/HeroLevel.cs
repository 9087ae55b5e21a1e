/*
 * Keeps a fixed table of hero stats for levels 1 to 99 in the static Levels array, built once; the
 * private constructors mean Levels is the only source of instances. Each entry holds HP, attack,
 * defense, an exp value rising from 0 at level 1, and an optional title key that is translated
 * when the entry is built. An entry without its own title gets one on the first read of title,
 * from the nearest earlier entry that has one.
 */
using UnityEngine;

public class HeroLevel {
	private int _level;
	private int _hp;
	private int _attack;
	private int _defense;
	private int _exp;
	private string _title;

	/// <summary>
	/// The title key is translated here, so _title holds display text. A null key stays null, which
	/// is how FindTitle tells untitled entries apart.
	/// </summary>
	private HeroLevel(int level, int hp, int attack, int defense, int exp, string title) {
		_level = level;
		_hp = hp;
		_attack = attack;
		_defense = defense;
		_exp = exp;
		_title = title != null ? Utils.Translate(title) : null;
	}
	private HeroLevel(int level, int hp, int attack, int defense, int exp) : this(level, hp, attack, defense, exp, null) {
	}

	/// <summary>
	/// Entry i has level i + 1, and FindTitle relies on that when it uses level - 1 as an index.
	/// Titles are set at levels 1 and 2 and at every tenth level. From level 44 on, exp grows by a
	/// fixed 150635 per level, e.g. 1188516 + 150635 = 1339151 at level 45.
	/// </summary>
	public static readonly HeroLevel[] Levels = {
		new HeroLevel(1, 31, 7, 3, 0, "Passerby"),
		new HeroLevel(2, 37, 10, 8, 36, "Fledgling Hero"),
		new HeroLevel(3, 43, 11, 9, 108),
		new HeroLevel(4, 55, 13, 11, 203),
		new HeroLevel(5, 70, 15, 13, 354),
		new HeroLevel(6, 73, 17, 15, 569),
		new HeroLevel(7, 80, 20, 18, 878),
		new HeroLevel(8, 88, 22, 20, 1322),
		new HeroLevel(9, 96, 24, 23, 1960),
		new HeroLevel(10, 104, 26, 25, 3563, "Village Hero"),
		new HeroLevel(11, 112, 28, 27, 5862),
		new HeroLevel(12, 120, 30, 29, 8663),
		new HeroLevel(13, 128, 32, 32, 12076),
		new HeroLevel(14, 144, 33, 36, 16235),
		new HeroLevel(15, 150, 38, 37, 21303),
		new HeroLevel(16, 160, 40, 40, 26846),
		new HeroLevel(17, 171, 43, 46, 32908),
		new HeroLevel(18, 180, 46, 47, 39538),
		new HeroLevel(19, 192, 48, 48, 46789),
		new HeroLevel(20, 203, 52, 53, 54719, "Town Hero"),
		new HeroLevel(21, 211, 55, 54, 63640),
		new HeroLevel(22, 225, 56, 56, 73676),
		new HeroLevel(23, 236, 58, 59, 84966),
		new HeroLevel(24, 247, 61, 63, 97667),
		new HeroLevel(25, 256, 64, 64, 111955),
		new HeroLevel(26, 268, 69, 70, 128029),
		new HeroLevel(27, 280, 73, 73, 146112),
		new HeroLevel(28, 289, 77, 75, 166455),
		new HeroLevel(29, 295, 78, 77, 189340),
		new HeroLevel(30, 300, 80, 80, 215085, "Veteran Hero"),
		new HeroLevel(31, 313, 82, 81, 244048),
		new HeroLevel(32, 315, 85, 87, 276631),
		new HeroLevel(33, 327, 87, 89, 313286),
		new HeroLevel(34, 331, 90, 90, 354522),
		new HeroLevel(35, 335, 92, 91, 400912),
		new HeroLevel(36, 351, 93, 95, 453100),
		new HeroLevel(37, 356, 96, 96, 511811),
		new HeroLevel(38, 364, 100, 99, 577860),
		new HeroLevel(39, 372, 102, 101, 652165),
		new HeroLevel(40, 380, 105, 103, 735758, "Country Hero"),
		new HeroLevel(41, 391, 108, 108, 829800),
		new HeroLevel(42, 398, 111, 113, 935597),
		new HeroLevel(43, 405, 115, 115, 1054618),
		new HeroLevel(44, 413, 117, 116, 1188516),
		new HeroLevel(45, 420, 119, 117, 1339151),
		new HeroLevel(46, 426, 120, 119, 1489786),
		new HeroLevel(47, 430, 121, 121, 1640421),
		new HeroLevel(48, 431, 123, 125, 1791056),
		new HeroLevel(49, 451, 127, 126, 1941691),
		new HeroLevel(50, 456, 128, 128, 2092326, "Charismatic Hero"),
		new HeroLevel(51, 461, 130, 128, 2242961),
		new HeroLevel(52, 473, 130, 129, 2393596),
		new HeroLevel(53, 486, 130, 137, 2544231),
		new HeroLevel(54, 491, 131, 140, 2694866),
		new HeroLevel(55, 512, 135, 141, 2845501),
		new HeroLevel(56, 523, 139, 145, 2996136),
		new HeroLevel(57, 531, 139, 145, 3146771),
		new HeroLevel(58, 545, 141, 147, 3297406),
		new HeroLevel(59, 551, 146, 148, 3448041),
		new HeroLevel(60, 562, 149, 151, 3598676, "World Hero"),
		new HeroLevel(61, 579, 153, 155, 3749311),
		new HeroLevel(62, 591, 160, 160, 3899946),
		new HeroLevel(63, 599, 163, 164, 4050581),
		new HeroLevel(64, 615, 165, 167, 4201216),
		new HeroLevel(65, 623, 167, 169, 4351851),
		new HeroLevel(66, 631, 171, 171, 4502486),
		new HeroLevel(67, 645, 172, 172, 4653121),
		new HeroLevel(68, 651, 175, 173, 4803756),
		new HeroLevel(69, 665, 177, 176, 4954391),
		new HeroLevel(70, 670, 182, 179, 5105026, "Star Hero"),
		new HeroLevel(71, 677, 185, 183, 5255661),
		new HeroLevel(72, 689, 189, 187, 5406296),
		new HeroLevel(73, 701, 189, 188, 5556931),
		new HeroLevel(74, 713, 191, 189, 5707566),
		new HeroLevel(75, 727, 192, 192, 5858201),
		new HeroLevel(76, 735, 195, 192, 6008836),
		new HeroLevel(77, 749, 197, 195, 6159471),
		new HeroLevel(78, 751, 199, 196, 6310106),
		new HeroLevel(79, 777, 201, 197, 6460741),
		new HeroLevel(80, 785, 202, 199, 6611376, "Galactic Hero"),
		new HeroLevel(81, 797, 205, 201, 6762011),
		new HeroLevel(82, 817, 211, 206, 6912646),
		new HeroLevel(83, 823, 213, 211, 7063281),
		new HeroLevel(84, 831, 215, 217, 7213916),
		new HeroLevel(85, 843, 217, 221, 7364551),
		new HeroLevel(86, 857, 222, 223, 7515186),
		new HeroLevel(87, 863, 225, 225, 7665821),
		new HeroLevel(88, 868, 228, 225, 7816456),
		new HeroLevel(89, 872, 229, 226, 7967091),
		new HeroLevel(90, 893, 231, 227, 8117726, "Space Hero"),
		new HeroLevel(91, 901, 233, 229, 8268361),
		new HeroLevel(92, 916, 236, 230, 8418996),
		new HeroLevel(93, 929, 237, 231, 8569631),
		new HeroLevel(94, 936, 239, 233, 8720266),
		new HeroLevel(95, 949, 239, 235, 8870901),
		new HeroLevel(96, 961, 243, 239, 9021536),
		new HeroLevel(97, 977, 245, 248, 9172171),
		new HeroLevel(98, 982, 247, 250, 9322806),
		new HeroLevel(99, 999, 256, 256, 9473441, "Legendary Hero")
	};

	public int level {
		get {
			return _level;
		}
	}

	public int hp {
		get {
			return _hp;
		}
	}

	public int attack {
		get {
			return _attack;
		}
	}

	public int defense {
		get {
			return _defense;
		}
	}

	public int exp {
		get {
			return _exp;
		}
	}

	/// <summary>
	/// Stores the inherited title in _title on first read, so later reads skip the search.
	/// FindTitle returns text that is already translated, so it is not translated again.
	/// </summary>
	public string title {
		get {
			if (_title == null) {
				_title = FindTitle();
			}
			return _title;
		}
	}

	/// <summary>
	/// Starts at index level - 1, this entry's own slot, and walks down. For level 13 it checks
	/// indices 12, 11 and 10, then stops at index 9 (level 10) and returns that entry's text. It
	/// reads the raw _title field rather than title, so it starts no lookups on other entries.
	/// Index 0 is never checked, because the loop runs only while i is above 0.
	/// </summary>
	private string FindTitle() {
		for (var i = level - 1; 0 < i; i--) {
			var title = Levels[i]._title;
			if (title != null) {
				return title;
			}
		}
		// Reached only when no entry from index level - 1 down to 1 has a title. The null result
		// leaves _title null, so every later read of title runs the search again.
		Debug.LogError("Title Not Found: " + level);
		return null;
	}
}
