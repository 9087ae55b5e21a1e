/*
 * Tile in the monster collection. A defeated monster shows its own sprite and can be tapped, while
 * any other shows a placeholder and its collider is disabled.
 */
using UnityEngine;

public class MonsterCollectionItem : MonoBehaviour {
	public tk2dSprite sprite;
	public tk2dSpriteCollection unknownSpriteCollection;
	public tk2dUIItem uiItem;

	private Dungeon _dungeon;
	public Dungeon dungeon {
		get {
			return _dungeon;
		}
	}

	private Monster _monster;
	public Monster monster {
		get {
			return _monster;
		}
	}

	/// <summary>
	/// Keeps the dungeon and monster so whoever handles the tap can read them back.
	/// </summary>
	public void UpdateMonster(Dungeon dungeon, Monster monster) {
		_dungeon = dungeon;
		_monster = monster;
		bool defeated = GameData.Instance.IsMonsterDefeated(monster);
		if (defeated) {
			sprite.SetSprite(dungeon.spriteCollectionData, monster.spriteName);
		}
		else {
			sprite.SetSprite(unknownSpriteCollection.spriteCollection, "monster_unknown");
		}
		collider.enabled = defeated;
	}
}
