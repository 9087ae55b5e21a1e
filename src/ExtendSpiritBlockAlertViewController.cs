/*
 * Alert offering to open a spirit slot for gems. Setting slotIndex shows that slot's price.
 * Purchase either opens the slot, or swaps this alert for the lack-of-gem alert when gems run
 * short.
 */
using UnityEngine;

public class ExtendSpiritBlockAlertViewController : BaseAlertViewController {
	public tk2dTextMesh priceTextMesh;
	public tk2dUIItem purchaseButton;
	
	private int _slotIndex;
	public int slotIndex {
		get {
			return _slotIndex;
		}
		set {
			_slotIndex = value;
			UpdateUI();
		}
	}
	
	protected override void Awake() {
		base.Awake();
		purchaseButton.OnClick += OnPurchaseButtonClick;
	}
	
	private void UpdateUI() {
		int price = GameData.Instance.PriceToOpenSpiritBlock(slotIndex);
		priceTextMesh.text = price.ToString();
		priceTextMesh.Commit();
	}

	private void OnPurchaseButtonClick() {
		if (!GameData.Instance.HasGemToOpenSpiritBlock(slotIndex)) {
			DisplayLackOfGemAlert();
			return;
		}
		// The sound plays only when opening succeeds, but the alert is dismissed either way.
		if(GameData.Instance.OpenSpiritBlock(_slotIndex)  == true)
		{
			StartCoroutine(AudioManager.PlayClip("upgradeEquipment", false));
		}
		Dismiss();
	}

	private void DisplayLackOfGemAlert() {
		// Dismisses first and shows the gem alert from the callback, so the two alerts never show
		// at once.
		StartCoroutine(WaitToDismiss(delegate() {
			MainUIManager.Instance().ShowLackOfGemAlertView();
		}));
	}
}
