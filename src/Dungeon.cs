/*
 * Defines the fixed sequence of dungeons, each holding an ordered monster list whose last entry is
 * its boss. Progression, sprite lookup and battle music are all derived from a dungeon's position
 * in the static Dungeons array. Visibility chains through PreviousDungeon to GameData's cleared
 * state, so a dungeon opens only once the one before it is cleared. Lookups by id or by monster
 * scan the array in order, and on a miss they log an error and return null.
 */
using UnityEngine;

public class Dungeon
{
	private string _id;
	private string _name;
	private Monster[] _monsters;
	private tk2dSpriteCollection _spriteCollection;

	/// <summary>
	/// The constructor is private, so the entries of Dungeons are the only instances; every
	/// index-based member below relies on finding this dungeon in that array.
	/// </summary>
	private Dungeon(string id, Monster[] monsters){
		_id = id;
		// The name is translated once, using the id as the key, and then kept, so it stays in
		// whatever language was active when the array was built; with no translation the id itself
		// is used.
		_name = Utils.Translate(id);
		_monsters = monsters;
	}

	/// <summary>
	/// Order matters: array position decides which dungeon unlocks the next, the two-digit sprite
	/// collection number, and which dungeon counts as the last. Within each dungeon the final
	/// monster is treated as the boss by BGMForMonster.
	/// </summary>
	public static readonly Dungeon[] Dungeons = new Dungeon[] {
		new Dungeon ("Introduction", new Monster[] {
			new Monster("monster_little_orge", "Littel Orge", 10, 14, 8, 15, 5, 10),
			new Monster("monster_kyodorin", "Fearful Larva", 12, 16, 11, 20, 7, 10),
			new Monster("monster_death_flame", "Death Flame", 16, 18, 14, 25, 10, 10, new string[]{"Ice"}, new string[]{"Fire","Dragon"}),
			new Monster("monster_evil_flower", "Evil Flower", 17, 20, 17, 30, 12, 10, new string[]{"Fire"}, new string[]{"Thunder"}),
			new Monster("monster_poison_lizard", "Poison Lizard", 18, 22, 20, 35, 15, 10),
			new Monster("monster_dual_rabit", "Dual Rabit", 20, 24, 23, 40, 17, 13),
			new Monster("monster_killer_ocean", "Killer Ocean", 22, 26, 26, 45, 20, 10, new string[]{"Thunder"}, new string[]{"Ice", "Fire","Dragon"}),
			new Monster("monster_hell_tree", "Hell Tree", 25, 28, 29, 50, 23, 8, new string[]{"Fire"}, new string[]{"Thunder"}),
			new Monster("monster_evil_cloud", "Evil Cloud", 30, 30, 30, 75, 25, 10, new string[]{"Wind"}, new string[]{"Thunder", "Ice"}),
			new Monster("monster_nekuramancer", "Nekuramancer", 50, 40, 40, 150, 50, 10, null, null, true, "Lines.Before.Nekuramancer", "Lines.After.Nekuramancer")
		}), new Dungeon ("Expert", new Monster[] {
			new Monster("monster_heat_snake", "Heat Snake", 55, 50, 50, 300, 60, 10, new string[]{"Ice"}, new string[]{"Fire","Dragon"} ),
			new Monster("monster_death_needle", "Death Needle", 60, 55, 55, 325, 70, 10 ),
			new Monster("monster_killer_d", "Killer D", 65, 60, 60, 350, 80, 10, null, new string[]{"Thunder"} ),
			new Monster("monster_hunter_bird", "Hunter Bird", 70, 60, 65, 375, 90, 13, new string[]{"Thunder"}, new string[]{"Wind"} ),
			new Monster("monster_zombie_worker", "Zombie Worker", 75, 75, 65, 400, 100, 10 ),
			new Monster("monster_toy_shadow", "Toy Shadow", 80, 75, 70, 450, 150, 10, null, null, true ),
			new Monster("monster_eagle_succubus", "Eagle Succubus", 85, 80, 80, 500, 200, 10, new string[]{"Thunder"}, new string[]{"Wind"} ),
			new Monster("monster_dark_wolf", "Dark Wolf", 90, 90, 85, 600, 300, 12 ),
			new Monster("monster_death_tornado", "Death Tornado", 95, 100, 90, 700, 500, 10, null, new string[]{"Wind","Ice"} ),
			new Monster("monster_crazy_cactus", "Crazy Cactus", 110, 120, 170, 1000, 1000, 8, new string[]{"Fire"}, new string[]{"Wind"}, false, "Lines.Before.Crazy Cactus", "Lines.After.Crazy Cactus")
		}), new Dungeon ("Master", new Monster[] {
			new Monster("monster_killer_deer", "Killer Deer", 130, 130, 130, 500, 750, 12 ),
			new Monster("monster_dark_mermaid", "Dark Mermaid", 140, 140, 140, 1000, 1000, 10, new string[]{"Thunder"}, new string[]{"Ice"} ),
			new Monster("monster_devil_stick", "Devil Stick", 150, 150, 150, 1500, 1500, 10, null, null, true ),
			new Monster("monster_evil_dragon", "Evil Dragon", 160, 160, 160, 2250, 1800, 10, null, new string[]{"Dragon"} ),
			new Monster("monster_muscle_rabit", "Muscle Rabit", 170, 170, 170, 3750, 2100, 7 ),
			new Monster("monster_dark_knight", "Dark Knight", 180, 180, 180, 6250, 2500, 10 ),
			new Monster("monster_hell_bear", "Hell Bear", 190, 190, 190, 8750, 3000, 10 ),
			new Monster("monster_killer_ant", "Killer Ant", 200, 200, 200, 10000, 5000, 10 ),
			new Monster("monster_death_ring", "Death Ring", 100, 180, 400, 30000, 4000, 10, null, new string[]{"Fire","Ice","Wind","Thunder","Shief","Gorilla","Bomb","Dragon"}),
			new Monster("monster_thech_betoumnur", "Thech Betoumnur", 300, 300, 300, 12000, 6000, 10, null, new string[]{"Fire","Ice","Wind","Thunder","Shief","Gorilla","Bomb","Dragon"}, false, "Lines.Before.Thech Betoumnur", "Lines.After.Thech Betoumnur")
		}), new Dungeon ("Legend", new Monster[] {
			new Monster("monster_evil_slime", "Evil Slime", 310, 310, 310, 10000, 5000, 10 ),
			new Monster("monster_evil_gator", "Evil Gator", 330, 320, 310, 15000, 6000, 10 ),
			new Monster("monster_stone_golem", "Stone Golem", 350, 300, 350, 20000, 7000, 6 ),
			new Monster("monster_flame_lion", "Flame Lion", 370, 340, 340, 30000, 8000, 10, new string[]{"Ice"}, new string[]{"Fire","Dragon"} ),
			new Monster("monster_thunder_dragon", "Thunder Dragon", 390, 350, 350, 40000, 9000, 13, null, new string[]{"Thunder","Dragon"} ),
			new Monster("monster_hell_sickle", "Hell Sickle", 410, 360, 350, 55000, 10000, 10, null, null, true ),
			new Monster("monster_devil_wing", "Devil Wing", 430, 370, 350, 70000, 11000, 12, new string[]{"Thunder"}, new string[]{"Wind"} ),
			new Monster("monster_hell_machine", "Hell Machine", 450, 380, 380, 80000, 12000, 10 ),
			new Monster("monster_rich_oak", "Rich Oak", 500, 400, 400, 150000, 13000, 8.5f, null, new string[]{"Fire","Ice","Wind","Thunder","Shief","Gorilla","Bomb","Dragon"}),
			new Monster("monster_true_thech_betoumnur", "Great Satan - Thech Betoumnur", 1000, 500, 500, 100000, 15000, 10, null, new string[]{"Fire","Ice","Wind","Thunder","Shief","Gorilla","Bomb","Dragon"}, true, "Lines.Before.Great Satan - Thech Betoumnur", "Lines.After.Great Satan - Thech Betoumnur")
		})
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

	public bool IsCleared {
		get {
			// Read from GameData on every access rather than cached, so it reflects progress made
			// after this dungeon was created.
			return GameData.Instance.IsDungeonCleared(this);
		}
	}

	public Dungeon PreviousDungeon {
		get {
			var idx = System.Array.IndexOf(Dungeons, this);
			// Index 0 has no predecessor and yields null, which IsVisible treats as always open.
			if (idx == 0) return null;
			return Dungeons[idx - 1];
		}
	}

	public bool IsVisible {
		get {
			var prev = PreviousDungeon;
			// Example: Master is visible only after Expert is cleared; Introduction is always
			// visible.
			return prev == null || prev.IsCleared;
		}
	}

	public string VisibleName {
		get {
			// Hidden dungeons show a fixed placeholder instead of their translated name.
			return IsVisible ? this.name : "?????";
		}
	}

	public Monster[] monsters {
		get {
			return _monsters;
		}
	}

	public tk2dSpriteCollectionData spriteCollectionData {
		get {
			// Loaded on first access and cached in the field, so later calls skip the manager
			// lookup.
			if (_spriteCollection == null) {
				var idx = System.Array.IndexOf(Dungeons, this);
				// The one-based position is padded to two digits and followed by the id; the
				// fourth entry gives MonsterSprites_04_Legend.
				var name = string.Format("MonsterSprites_{0:D2}_{1}", idx + 1, id);
				_spriteCollection = SpriteCollectionManager.Instance.CollectionByName(name);
			}
			return _spriteCollection.spriteCollection;
		}
	}

	public static Dungeon DungeonById(string id)
	{
		foreach (var dungeon in Dungeons) {
			// Linear scan with case-sensitive ordinal comparison; a null or unknown id logs an
			// error and returns null.
			if (dungeon.id.Equals(id)) return dungeon;
		}
		Debug.LogError("Unknown Dungeon: " + id);
		return null;
	}

	public static Dungeon DungeonOfMonster(Monster monster)
	{
		foreach (var dungeon in Dungeons) {
			// Returns the first dungeon, in array order, whose monster array contains this
			// monster.
			if (System.Array.IndexOf(dungeon.monsters, monster) != -1) return dungeon;
		}
		Debug.LogError("Unknown Monster: " + monster.name);
		return null;
	}

	public string BGMForMonster(Monster monster)
	{
		var idx = System.Array.IndexOf(monsters, monster);
		if (idx == -1) {
			Debug.LogError("Unknown Monster: " + monster);
			return null;
		}
		// The last monster in the array is the boss.
		var isBoss = idx == monsters.Length - 1;
		if (isBoss) {
			// Only the boss of the final dungeon gets the last-boss track.
			return isLastDungeon ? "battleBGMLastBoss" : "battleBGMBoss";
		}
		// Other monsters alternate tracks by index: 0, 2, 4… use Normal1 and 1, 3, 5… use Normal2.
		// For example, Master's monster at index 3 gets battleBGMNormal2, while Crazy Cactus, at
		// index 9 of Expert, gets battleBGMBoss.
		return idx % 2 == 0 ? "battleBGMNormal1" : "battleBGMNormal2";
	}

	public bool isLastDungeon {
		get {
			// True only for the entry at the end of Dungeons, which is Legend in the array above.
			return System.Array.IndexOf(Dungeons, this) == Dungeons.Length - 1;
		}
	}
}
