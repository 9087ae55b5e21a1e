/*
 * Monster detail alert. UpdateMonster shows the monster's name and draws its sprite twice, once
 * normally and once in the clipped background.
 */
using UnityEngine;

public class MonsterDetailAlertViewController : BaseAlertViewController {
	public tk2dSprite sprite;
	public tk2dClippedSprite bgSprite;
	public tk2dTextMesh nameTextMesh;
	public tk2dTextMesh descriptionTextMesh;
	
	protected override void Awake() {
		base.Awake();
	}
	
	public void UpdateMonster(Dungeon dungeon, Monster monster) {
		sprite.SetSprite(dungeon.spriteCollectionData, monster.spriteName);
		bgSprite.SetSprite(dungeon.spriteCollectionData, monster.spriteName);
		nameTextMesh.text = monster.name;
		nameTextMesh.Commit();
	}
}
