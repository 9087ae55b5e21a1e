/*
 * Lists every weapon in upgrade order, each with a strength, a price and a critical rate that
 * Hero.AttackToMonster adds to its base chance. Lookup by id and stepping to the next weapon reuse
 * Equipment's helpers over a converted copy of the list.
 */
using System.Collections.Generic;

public class Weapon : Equipment
{
	/// <summary>
	/// Strength and price rise strictly down the list and critical rate never falls, so the next
	/// weapon is always stronger and dearer. The first entry, priced 0, is the bare-handed default.
	/// </summary>
	public readonly static List<Weapon> List = new List<Weapon>() {
		new Weapon("none",				"Bare Hand",			1,		0.001f,			0),
		new Weapon("wooden sword",		"Wooden Sword",			3,		0.002f,		   70),
		new Weapon("bone blade",		"Bone Blade",			7,		0.002f,		  150),
		new Weapon("copper",			"Copper Sword",			11,		0.003f,		  270),
		new Weapon("iron",				"Iron Sword",			18,		0.003f,		  700),
		new Weapon("steel",				"Steel Sword",			29,		0.003f,		 1300),
		new Weapon("viking",			"Viking Sword",			35,		0.004f,		 2100),
		new Weapon("gladius",			"Gladius",				41,		0.004f,		 3000),
		new Weapon("halbert",			"Halbert",				46,		0.004f,		 5000),
		new Weapon("cinquedea",			"Cinquedea",			51,		0.004f,		 7200),
		new Weapon("damascus",			"Damascus Sword",		53,		0.005f,		10000),
		new Weapon("flamberge",			"Flamberge",			60,		0.005f,		13500),
		new Weapon("dragon slayer",		"Dragon Slayer",		66,		0.005f,		21000),
		new Weapon("hrunting",			"Hrunting",				71,		0.005f,		30000),
		new Weapon("bastard",			"Bastard Sword",		75,		0.006f,		43200),
		new Weapon("skureppe",			"Skureppe",				83,		0.006f,		70000),
		new Weapon("claimh solais",		"Claimh Solais",		87,		0.006f,	  	100000),
		new Weapon("galatine",			"Galatine",				91,		0.007f,	  	140000),
		new Weapon("claymore",			"Claymore",				99,		0.007f,	  	190000),
		new Weapon("aroundight",		"Aroundight",		   100,		0.007f,	  	250000),
		new Weapon("ascalon",			"Ascalon",			   107,		0.008f, 	  350000),
		new Weapon("gram",				"Gram",				   111,		0.008f, 	  470000),
		new Weapon("fragarach",			"Fragarach",		   117,		0.009f,	  	620000),
		new Weapon("halteclere",		"Halteclere",		   123,		0.009f, 	  785000),
		new Weapon("caladbolg",			"Caladbolg",		   127,		0.01f,	  	990000),
		new Weapon("joueuse",			"Joueuse",			   129,		0.01f,	 	1110000),
		new Weapon("laevateinn",		"Laevateinn",		   136,		0.01f,	 	1350000),
		new Weapon("durandal",			"Durandal",			   139,		0.01f,	 	1600000),
		new Weapon("excalibur", 		"Excalibur",		   141,		0.015f,	 	1900000),
		new Weapon("victory",			"Sword of Victory",	   150,		0.02f,	  	2500000),
		new Weapon("infinity",			"Infinity Sword",	   200,		0.02f,		5000000)
	};

	/// <summary>
	/// A probability added to the base 1/64 critical chance; 0.02, as on the last two entries,
	/// gives about 3.6%.
	/// </summary>
	private float _criticalRate;

	protected Weapon(string id, string name, int strength, float criticalRate, long price) : base(id, name, strength, price)
	{
		_criticalRate = criticalRate;
	}

	public float criticalRate {
		get {
			return _criticalRate;
		}
	}

	public static Weapon FindById(string id)
	{
		return (Weapon)Equipment.FindById(id, List.ConvertAll(x => (Equipment)x));
	}

	public static Weapon NextWeapon(Weapon weapon)
	{
		// Returns null for the last weapon or for one not in the list, which callers can read as
		// no further upgrade.
		return (Weapon)Equipment.NextEquipment(weapon, List.ConvertAll(x => (Equipment)x));
	}
}
