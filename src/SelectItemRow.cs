/*
 * Shows one purchasable item as a toggle row and keeps the toggle consistent with GameData:
 * refused changes are reverted without re-entering the handler, and accepted ones go to
 * GameData.Instance.ToggleItem.
 */
using UnityEngine;
public class SelectItemRow : MonoBehaviour {
	
	public string itemId;
	public tk2dUIToggleButton toggleButton;
	public tk2dTextMesh nameTextMesh;
	public tk2dTextMesh descriptionTextMesh;
	public tk2dTextMesh priceTextMesh;

	private Item item;
	/// <summary>
	/// Ownership is captured in Awake; items owned at that point cannot be switched off in this
	/// row.
	/// </summary>
	private bool hadItem;

	void Awake() {
		//Init UIs
		item = Item.FromId(itemId);
		// Unknown ids log an error and leave the row unfilled and unsubscribed.
		if (item == null) {
			Debug.LogError("Unknown Item: " + itemId);
			return;
		}
		hadItem = GameData.Instance.HasItem(itemId);
		nameTextMesh.text = item.name;
		nameTextMesh.Commit();
		
		descriptionTextMesh.text = item.description;
		descriptionTextMesh.Commit();
		priceTextMesh.text = item.price.ToString();
		priceTextMesh.Commit();

		toggleButton.IsOn = hadItem;
		// Subscribed after IsOn is set, so the initial state does not run OnToggle.
		toggleButton.OnToggle += OnToggle;
	}
	void OnDestroy() {
		toggleButton.OnToggle -= OnToggle;
	}
	private void OnToggle(tk2dUIToggleButton sender) {
        if (!sender.IsOn && hadItem) {
            MainUIManager.Instance().ShowMessageAlertView(
                Utils.Translate("Label.Confirmation"),
                Utils.Translate("CanNotSellOldItems")
            );
            ToggleWithOutHandler (true);
        } else if (sender.IsOn && GameData.Instance.gold < item.price) {
            MainUIManager.Instance().ShowLackOfGoldAlertView();
            ToggleWithOutHandler (false);
		} else {
			if(GameData.Instance.ToggleItem(item) == false) {
				Debug.LogError("Failed to Toggle Item");
				ToggleWithOutHandler(!sender.IsOn);
				return;
			}
		}
	}
	private void ToggleWithOutHandler(bool isOn) {
		// Unhooking around the assignment keeps a revert from calling OnToggle again.
		toggleButton.OnToggle -= OnToggle;
		toggleButton.IsOn = isOn;
		toggleButton.OnToggle += OnToggle;
	}
}
