/*
 * Builds one clickable row per entry in Dungeon.Dungeons during Awake, stacked downward from a
 * fixed origin. Clicking a row opens the item selection screen for that row's dungeon through
 * MainUIManager.
 */
using UnityEngine;

public class SelectDungeonViewController : BaseViewController {
	public GameObject dungeonRowPrefab;
	public Transform rowsParent;

	private DungeonRow[] rows;

	protected override void Awake(){
		base.Awake();
		InitRows();
	}

	private void InitRows(){
		foreach (Transform child in rowsParent) {
			Destroy (child.gameObject);
		}

		// Rows step 107 units down; for example, the third row (index 2) sits at (320, 493, 90).
		Vector3 origin = new Vector3(320, 707, 90);
		Vector3 displacement = new Vector3(0, -107, 0);
		int index = 0;
		rows = new DungeonRow[Dungeon.Dungeons.Length];

		foreach (Dungeon dungeon in Dungeon.Dungeons) {
			GameObject rowGameObject = Instantiate(dungeonRowPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			rowGameObject.transform.parent = rowsParent;
			rowGameObject.transform.localPosition = origin + index * displacement;

			DungeonRow row = rowGameObject.GetComponent<DungeonRow>();
			row.dungeon = dungeon;
			row.uiItem.OnClickUIItem += OnRowClick;
			rows[index] = row;
			index++;
		}
	}

	private void OnDestroy(){
		// Null slots in rows are skipped before unsubscribing.
		foreach (DungeonRow row in rows) {
			if(row != null)
				row.uiItem.OnClickUIItem -= OnRowClick;
		}
	}

	private void OnRowClick(tk2dUIItem sender){
		DungeonRow row = sender.GetComponent<DungeonRow>();
		MainUIManager.Instance().PresentSelectItemsView(row.dungeon);
	}

	/// <summary>
	/// The index follows Dungeon.Dungeons order.
	/// </summary>
	public DungeonRow DungeonRowAtIndex(int index){
		return rows[index];
	}
}
