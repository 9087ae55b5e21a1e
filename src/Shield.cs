/*
 * Lists every shield in upgrade order, from the zero-cost starting entry to the most expensive,
 * with strength and price both rising along the list. Lookup and upgrade stepping are delegated to
 * Equipment's helpers, which run on a freshly converted copy of the list.
 */
using System.Collections.Generic;

public class Shield : Equipment
{
	/// <summary>
	/// Order is the upgrade path: NextShield returns the entry after the given one, so inserting or
	/// moving an entry changes what follows it. Ids are matched case-sensitively, so "Earth" and
	/// "Aias" must be passed with their capital letters.
	/// </summary>
	public readonly static List<Shield> List = new List<Shield>() {
		new Shield("none",			"None",				 	1,			   	0),
		new Shield("pod lid",		"Pod Lid",				5,			   50),
		new Shield("leather",		"Leather Shield",		7,			  130),
		new Shield("wooden",		"Wooden Shield",		11,			  230),
		new Shield("bronze",		"Bronze Shield",		23,			  500),
		new Shield("shell",			"Shell Shield",			31,			  900),
		new Shield("bone",			"Bone Shield",			35,			 1700),
		new Shield("iron",			"Iron Shield",			42,			 2900),
		new Shield("steel",			"Steel Shield",			47,			 4500),
		new Shield("viking",		"Viking Shield",		50,			 6700),
		new Shield("elven",			"Elven Shield",			57,			 9700),
		new Shield("moon",			"Shield of Moon",		61,			13000),
		new Shield("dragon",		"Dragon Shield",		63,			17500),
		new Shield("Earth",			"Shield of Earth",		67,			25000),
		new Shield("dwarven",		"Dwarven Shield",		73,			39000),
		new Shield("rainbow",		"Rainbow Shield",		79,			61000),
		new Shield("star",			"Star Shield",			83,			86000),
		new Shield("orichalcum",	"Orichalcum Shield",	90,		   123000),
		new Shield("achilles",		"Shield of Achilles",	92,		   178000),
		new Shield("spirit",		"Spirit Shield",		97,		   243000),
		new Shield("galahad",		"Shield of Galahad",   103,		   370000),
		new Shield("sun",			"Shield of Sun",	   111,		   476000),
		new Shield("prytwen",		"Prytwen",			   115,		   610000),
		new Shield("goddess",		"Goddess Shield",	   119,		   760000),
		new Shield("svalinn",		"Svalinn",			   123,		   931000),
		new Shield("light",			"Shield of Light",	   131,		  1105000),
		new Shield("Aias",			"Aias's Shield",	   134,		  1310000),
		new Shield("ochain",		"Ochain",			   137,		  1530000),
		new Shield("aigis",			"Aigis",			   139,		  1850000),
		new Shield("victory",		"Shield of Victory",   150,		  2500000),
		new Shield("infinity",   	"Infinity Shield",   	200,		  5000000)
	};

	protected Shield(string id, string name, int strength, long price) : base(id, name, strength, price)
	{
	}

	public static Shield FindById(string id)
	{
		// ConvertAll builds a new List<Equipment> holding the same references on every call, so
		// each lookup copies the list before scanning it; an unknown id yields null.
		return (Shield)Equipment.FindById(id, List.ConvertAll(x => (Equipment)x));
	}

	public static Shield NextShield(Shield shield)
	{
		return (Shield)Equipment.NextEquipment(shield, List.ConvertAll(x => (Equipment)x));
	}
}
