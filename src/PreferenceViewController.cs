/*
 * Runs the settings screen. Awake wires each button to a handler, shows the debug button only in
 * debug builds, sizes the scroll area from a TQPlugin store check and mirrors the stamina
 * notification flag from GameData. The icon sprites stay hidden; on presentation their screen
 * rectangles are passed to TQPlugin for icon ads, and those ads are stopped on dismissal and on
 * destruction. The other handlers open the monster collection and chat, buy or restore ad removal,
 * and share a promotion text.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreferenceViewController : BaseViewController {
	public tk2dUIItem debugButton;
	public tk2dUIScrollableArea scrollableArea;
	public tk2dUIItem monsterListButton;
	public tk2dUIItem chatButton;
	public tk2dUIItem staminaNotificationButton;

	public tk2dUIItem removeAdButton;
	public tk2dUIItem restoreRemoveAdButton;
	public tk2dUIItem shareButton;
	public tk2dUIItem freeAppsButton;

	public tk2dUIToggleButton staminaNotificationToggleButton;

	public tk2dTextMesh aboutTextMesh;

	public MonsterCollectionViewController monsterCollectionViewController;

	public tk2dSprite[] iconSprites = new tk2dSprite[4];

	protected override void Awake(){
		base.Awake();
		debugButton.gameObject.SetActive(Debug.isDebugBuild);

		// Subscribing only in debug builds matches the conditional unsubscribe in OnDestroy.
		if(Debug.isDebugBuild){
			debugButton.OnClick += OnDebugButtonClick;
		}

		monsterListButton.OnClick += OnMonsterListButtonClick;
		chatButton.OnClick += OnChatButtonClick;
		staminaNotificationButton.OnClick += OnStaminaNotificationButtonClick;
		removeAdButton.OnClick += OnRemoveAdButtonClick;
		restoreRemoveAdButton.OnClick += OnRestoreRemoveAdButtonClick;
		shareButton.OnClick += OnShareButtonClick;
		freeAppsButton.OnClick += OnFreeAppsButtonClick;

		// The scroll content length is 690 when the free-apps button is visible and 600 when it is
		// hidden.
		if(!TQPlugin.IsOnAmazon()){
			freeAppsButton.gameObject.SetActive(true);
			scrollableArea.ContentLength = 690;
		} else {
			freeAppsButton.gameObject.SetActive(false);
			scrollableArea.ContentLength = 600;
		}

		staminaNotificationToggleButton.IsOn = GameData.Instance.useStaminaNotification;

		aboutTextMesh.text = MyApplication.AppName + " - ver." + MyApplication.AppVersion;
		aboutTextMesh.Commit();

		foreach (tk2dSprite sprite in iconSprites) {
			sprite.gameObject.SetActive(false);
		}
	}

	protected override void DidPresent(){
		List<Rect> screenRects = new List<Rect>();

		// Builds a rect centred on each sprite's position from its bounds. For example, a sprite
		// at (100, 200) with extents (16, 16) gives x 84, y 184, width 32 and height 32 before
		// conversion to screen space. Abs keeps the size positive.
		foreach (tk2dSprite sprite in iconSprites) {
			float width = Mathf.Abs(sprite.GetBounds().extents.x * 2);
			float height = Mathf.Abs(sprite.GetBounds().extents.y * 2);
			Rect screenRect = Utils.ConvertRectToScreenRect(new Rect(
				sprite.transform.position.x - width / 2,
				sprite.transform.position.y - height / 2,
				width, height));
			screenRects.Add(screenRect);
		}

		// Rects are passed in iconSprites order.
		TQPlugin.AddGameFeatIconAds(screenRects.ToArray());

		base.DidPresent();
	}

	protected override void WillDismiss(){
		TQPlugin.StopToRemoveGameFeatIconAd();
		base.WillDismiss();
	}

	private void OnDestroy(){
		// Stopping the icon ads here covers destruction that happens without a dismissal.
		TQPlugin.StopToRemoveGameFeatIconAd();

		if(Debug.isDebugBuild){
			debugButton.OnClick -= OnDebugButtonClick;
		}

		monsterListButton.OnClick -= OnMonsterListButtonClick;
		chatButton.OnClick -= OnChatButtonClick;
		staminaNotificationButton.OnClick -= OnStaminaNotificationButtonClick;
		removeAdButton.OnClick -= OnRemoveAdButtonClick;
		restoreRemoveAdButton.OnClick -= OnRestoreRemoveAdButtonClick;
		shareButton.OnClick -= OnShareButtonClick;
		freeAppsButton.OnClick -= OnFreeAppsButtonClick;
	}

	private void OnMonsterListButtonClick(){
		PresentView(monsterCollectionViewController);
	}

	private void OnChatButtonClick(){
		TQPlugin.PresentLobiChatRoom();
	}

	private void OnStaminaNotificationButtonClick(){
		// Flips the stored flag first and then sets the toggle to the same value, so the toggle
		// mirrors GameData.
		bool newValue = !GameData.Instance.useStaminaNotification;
		GameData.Instance.useStaminaNotification = newValue;
		staminaNotificationToggleButton.IsOn = newValue;
	}

	private void OnRemoveAdButtonClick(){
		if(!BillingUtils.Instance.IsRemoveAdPurchased){
			BillingUtils.Instance.PurchaseRemoveAd();
		} else {
			ShowAlreadyPurchasedAlert();
		}
	}

	/// <summary>
	/// Besides showing the alert, this hides the ad banner.
	/// </summary>
	private void ShowAlreadyPurchasedAlert(){
		MainUIManager.Instance().ShowMessageAlertView(
			Utils.Translate("Label.Confirmation"),
			Utils.Translate("AlreadyPurchased"));
		TQPlugin.ToggleAdBanner(false);
	}

	private void OnRestoreRemoveAdButtonClick(){
		if(!BillingUtils.Instance.IsRemoveAdPurchased){
			BillingUtils.Instance.RestoreTransactions();
		} else {
			ShowAlreadyPurchasedAlert();
		}
	}

	/// <summary>
	/// Builds the translated text, then the store URL when one is returned, then a fixed hashtag.
	/// If ShareText returns false, an error alert is shown.
	/// </summary>
	private void OnShareButtonClick(){
		string messageText = Utils.Translate("PromotionText");
		string url = TQPlugin.StoreUrlOfApp();

		if(url != null){
			messageText += " " + url;
		}

		messageText += " #TouchQuest";

		if(!TQPlugin.ShareText(messageText)){
			MainUIManager.Instance().ShowMessageAlertView(
				Utils.Translate("Error"),
				Utils.Translate("ShareServiceNotFound"));
		}
	}

	private void OnDebugButtonClick(){
		Debug.Log("OnDebugButtonClick");
	}

	private void OnFreeAppsButtonClick(){
		TQPlugin.PresentGameFeatFullScreenAd();
	}
}
