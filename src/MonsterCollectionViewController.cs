/*
 * Pages through Dungeon.Dungeons one dungeon at a time and lays out a clickable grid item for each
 * monster in that dungeon. Assigning the dungeonIndex property rebuilds the grid, so Awake and
 * both paging buttons only change the index. Clicking an item passes its dungeon and monster to
 * the detail alert.
 */
using UnityEngine;

public class MonsterCollectionViewController : BaseViewController {
	public tk2dTextMesh subTitleTextMesh;
	public MonsterCollectionItem itemPrefab;
	public Transform itemsParent;
	public tk2dUIItem previousButton;
	public tk2dUIItem nextButton;

	public MonsterDetailAlertViewController monsterDetailAlertViewController;

	private int _dungeonIndex;
	/// <summary>
	/// The setter calls UpdateUI on every assignment, so even assigning the same value rebuilds all
	/// items.
	/// </summary>
	private int dungeonIndex {
		get {
			return _dungeonIndex;
		}
		set {
			_dungeonIndex = value;
			UpdateUI();
		}
	}

	protected override void Awake(){
		base.Awake();
		previousButton.OnClick += OnPreviousButtonClick;
		nextButton.OnClick += OnNextButtonClick;
		dungeonIndex = 0;
	}

	private void OnDestroy(){
		previousButton.OnClick -= OnPreviousButtonClick;
		nextButton.OnClick -= OnNextButtonClick;
	}

	private void OnPreviousButtonClick(){
		dungeonIndex--;
	}

	private void OnNextButtonClick(){
		dungeonIndex++;
	}

	private void UpdateUI(){
		// The buttons are hidden at either end, which keeps the index within 0..Dungeons.Length-1,
		// since only these buttons change it.
		previousButton.gameObject.SetActive(dungeonIndex > 0);
		nextButton.gameObject.SetActive(dungeonIndex < Dungeon.Dungeons.Length - 1);

		// Old items are unsubscribed before they are destroyed. Destroy takes effect at the end of
		// the frame, so they remain briefly alongside the new items.
		foreach(Transform item in itemsParent){
			MonsterCollectionItem collectionItem = item.GetComponent<MonsterCollectionItem>();
			collectionItem.uiItem.OnClickUIItem -= OnItemClick;
			Destroy (item.gameObject);
		}

		Dungeon dungeon = Dungeon.Dungeons[dungeonIndex];
		subTitleTextMesh.text = dungeon.VisibleName;
		subTitleTextMesh.Commit();

		int index = 0;
		int rows = 3;
		int columns = 3;

		foreach(Monster monster in dungeon.monsters) {
			GameObject collectionGameObject = Instantiate(itemPrefab.gameObject) as GameObject;
			collectionGameObject.transform.parent = itemsParent;
			MonsterCollectionItem collectionItem = collectionGameObject.GetComponent<MonsterCollectionItem>();
			collectionItem.UpdateMonster(dungeon, monster);

			// The last monster is placed in the middle column.
			int x = (index < dungeon.monsters.Length - 1) ? index % rows : (rows / 2);
			int y = index / columns;

			collectionGameObject.transform.localPosition = new Vector3(122.5f + 197.5f * x, 650 - 150 * y, 0);
			collectionItem.uiItem.OnClickUIItem += OnItemClick;

			index++;
		}
	}

	private void OnItemClick(tk2dUIItem sender){
		MonsterCollectionItem item = sender.GetComponent<MonsterCollectionItem>();
		monsterDetailAlertViewController.UpdateMonster(item.dungeon, item.monster);
		ShowAlertView(monsterDetailAlertViewController);
	}
}
