/*
 * Creates one clickable item per entry in Spirit.Spirits before the base Awake runs. A click opens
 * the spirit detail alert for that spirit and for the slot stored in selectedBlockIndex.
 */
using UnityEngine;

public class SpiritCollectionViewController : BaseViewController {
	public SpiritDetailAlertViewController spiritDetailAlertViewController;
	public GameObject itemsGameObject;
	public SpiritCollectionItem itemPrefab;

	/// <summary>
	/// Set by the shop before this view is presented, and passed unchanged to the detail alert.
	/// </summary>
	public int selectedBlockIndex;

	private SpiritCollectionItem[] items;

	protected override void Awake(){
		items = new SpiritCollectionItem[Spirit.Spirits.Length];
		int index = 0;

		foreach (Spirit spirit in Spirit.Spirits) {
			GameObject spiritGameObject = Instantiate(itemPrefab.gameObject) as GameObject;
			spiritGameObject.transform.parent = itemsGameObject.transform;
			SpiritCollectionItem item = spiritGameObject.GetComponent<SpiritCollectionItem>();
			item.spirit = spirit;

			tk2dUIItem uiItem = spiritGameObject.GetComponent<tk2dUIItem>();
			uiItem.OnClickUIItem += OnSpiritButtonClick;

			items[index] = item;
			index++;
		}
		base.Awake();
	}

	private void OnSpiritButtonClick(tk2dUIItem sender){
		SpiritCollectionItem item = sender.GetComponent<SpiritCollectionItem>();

		spiritDetailAlertViewController.spirit = item.spirit;
		spiritDetailAlertViewController.blockIndex = selectedBlockIndex;

		ShowAlertView(spiritDetailAlertViewController);
	}

	/// <summary>
	/// The index follows Spirit.Spirits order.
	/// </summary>
	public SpiritCollectionItem SpiritCollectionItemAtIndex(int index){
		return items[index];
	}
}
