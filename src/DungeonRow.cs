/*
 * One row in the dungeon list. Assigning dungeon redraws it, and dungeons that are not visible get
 * a plain background and a disabled tap item.
 */
using UnityEngine;

public class DungeonRow : MonoBehaviour {
	public tk2dUIItem uiItem;
	public tk2dTextMesh titleTextMesh;
	public tk2dTextMesh clearTextMesh;

	private tk2dSlicedSprite _bgSprite;
	public tk2dSlicedSprite bgSprite {
		get {
			return _bgSprite;
		}
	}

	private Dungeon _dungeon;
	public Dungeon dungeon {
		get {
			return _dungeon;
		}
		// Redraws at once, so assign only after Awake has cached the background sprite.
		set {
			_dungeon = value;
			UpdateUI();
		}
	}

	private void Awake() {
		_bgSprite = GetComponent<tk2dSlicedSprite>();
	}

	private void UpdateUI() {
		this.uiItem.enabled = this.dungeon.IsVisible;
		this.titleTextMesh.text = this.dungeon.VisibleName;
		this.titleTextMesh.Commit();
		this._bgSprite.SetSprite(this.dungeon.IsVisible ? "button_bg_blue" : "button_bg");
		// The clear mark is shown only for cleared dungeons.
		this.clearTextMesh.gameObject.SetActive(this.dungeon.IsCleared);
	}
}
