/*
 * Stamina shop alert that restores stamina for gems. Away from Amazon it also shows a free-apps
 * button, and the purchase row is moved to make room for it. A failed purchase swaps this alert
 * for the lack-of-gem alert.
 */
using UnityEngine;

public class StaminaShopAlertViewController : BaseAlertViewController {
	public Transform purchaseRow;
	public tk2dUIItem purchaseButton;
	public tk2dUIItem freeAppsButton;
	
	protected override void Awake() {
		base.Awake();
		
		purchaseButton.OnClick += OnPurchaseButtonClick;
		freeAppsButton.OnClick += OnFreeAppsButtonClick;
		
		// On Amazon the free-apps button is hidden and the purchase row sits at 440 instead of
		// 494.
		if (TQPlugin.IsOnAmazon() == false)
		{
			purchaseRow.localPosition = new Vector3 (0, 494, 0);
			freeAppsButton.gameObject.SetActive(true);
		}
		else
		{
			purchaseRow.localPosition = new Vector3 (0, 440, 0);
			freeAppsButton.gameObject.SetActive(false);
		}
	}

	private void OnDestroy() {
		purchaseButton.OnClick -= OnPurchaseButtonClick;
		freeAppsButton.OnClick -= OnFreeAppsButtonClick;
	}

	private void OnPurchaseButtonClick() {
		if (GameData.Instance.RecoverStaminaWithGem()) {
			Dismiss();
		}
		else {
			// Dismissing before showing the gem alert keeps only one alert on screen.
			StartCoroutine(WaitToDismiss(delegate() {
				MainUIManager.Instance().ShowLackOfGemAlertView();
			}));
		}
	}

	private void OnFreeAppsButtonClick() {
		TQPlugin.PresentGameFeatFullScreenAd();
	}
}
