/*
 * Scene-wide hub for the main menu screens. It holds the view controllers and alerts, opens
 * screens on whichever controller is presented now, and keeps the dungeon chosen for the next
 * quest. It also builds the shared message alerts for missing stamina, gems and gold. The lines
 * alerts are exposed as coroutines that finish only after the alert closes.
 */
using UnityEngine;
using System.Collections;
using System;

public class MainUIManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so Instance returns null before this object wakes.
	/// </summary>
	private static MainUIManager instance;

	public GameObject alertBackgroundView;
	public ShopViewController shopViewController;
	public PreferenceViewController preferenceViewController;
	public SelectDungeonViewController selectDungeonViewController;
	public SelectItemsViewController selectItemsViewController;
	public MessageAlertViewController messageAlertViewController;
	public LinesAlertViewController linesAlertViewController;
	public StaminaShopAlertViewController staminaShopAlertViewController;
	public TreasureShopViewController treasureShopViewController;
	public GameObject questParameterPrefab;
	
	private Dungeon selectedDungeon;

	private void Awake() {
		// Resets the time scale so tweens and timed waits run at normal speed in this scene.
		Time.timeScale = 1;
		instance = this;
		Utils.FindToGenerate<MyApplication>();
		// Alerts turn this shared background on only while they are visible.
		alertBackgroundView.SetActive(false);
	}
	
	public static MainUIManager Instance() {
		return instance;
	}
	
	public void PresentShopView() {
		BaseViewController.PresentedViewController().PresentView(shopViewController);
	}
	
	public void PresentPreferenceView() {
		BaseViewController.PresentedViewController().PresentView(preferenceViewController);
	}
	
	public void PresentSelectDungeonView() {
		BaseViewController.PresentedViewController().PresentView(selectDungeonViewController);
	}
	
	public void PresentSelectItemsView(Dungeon dungeon) {
		// Stored for GoToQuest, so a quest always uses the dungeon from the last call here.
		this.selectedDungeon = dungeon;
		BaseViewController.PresentedViewController().PresentView(selectItemsViewController);
	}

	public void ShowMessageAlertView(string title, string message)
	{
		ShowMessageAlertView(title, message, null);
	}

	public void ShowMessageAlertView(string title, string message, Action onOkButtonClick) {
		ShowMessageAlertView(title, message, onOkButtonClick, null);
	}

	/// <summary>
	/// All message alerts share one controller, so each call overwrites the previous title, message
	/// and callbacks.
	/// </summary>
	public void ShowMessageAlertView(string title, string message, Action onOkButtonClick, Action didDismiss) {
		messageAlertViewController.title = title;
		messageAlertViewController.message = message;
		messageAlertViewController.onOkButtonClick = onOkButtonClick;
		messageAlertViewController.didDismiss = didDismiss;
		BaseViewController.PresentedViewController().ShowAlertView(messageAlertViewController);
	}

	public void GoToQuest() {
		if (selectedDungeon == null) {
			Debug.LogError("Not Dungeon Selected");
			return;
		}
		Debug.Log(selectedDungeon.name);
		// When stamina can't be spent, a message alert appears and its OK opens the stamina shop,
		// and the quest is not started.
		if (!GameData.Instance.UseStamina()) {
			ShowMessageAlertView(Utils.Translate("Label.Stamina"), Utils.Translate("Label.LackOfStamina"), delegate() {
				BaseViewController.PresentedViewController().ShowAlertView(staminaShopAlertViewController);
			});
			return;
		}
		// The spawned parameter object carries the chosen dungeon into the quest scene, so it must
		// exist before the scene loads.
		GameObject parameter = Instantiate(questParameterPrefab) as GameObject;
		QuestParameter param = parameter.GetComponent<QuestParameter>();
		param.dungeon = selectedDungeon;
		LoadSceneManager.LoadQuestScene();
	}

	public void ShowLackOfGemAlertView() {
		ShowLackOfGemAlertView(null);
	}

	public void ShowLackOfGemAlertView(Action onOkButtonClick) {
		ShowMessageAlertView(
			Utils.Translate("Label.Shop"),
			Utils.Translate("Label.LackOfGem"),
			delegate() {
				// The caller's action runs first, then the treasure shop opens unless it is
				// already the presented screen, so it is never pushed on top of itself.
				if (onOkButtonClick != null) {
					onOkButtonClick();
				}
				BaseViewController vc = BaseViewController.PresentedViewController();
				if (vc.GetType() != typeof(TreasureShopViewController)) {
					vc.PresentView(treasureShopViewController);
				}
			}
		);
	}

	public void ShowLackOfGoldAlertView() {
		ShowLackOfGoldAlertView(null);
	}
	
	public void ShowLackOfGoldAlertView(Action onOkButtonClick) {
		ShowMessageAlertView(
			Utils.Translate("Label.Shop"),
			Utils.Translate("Label.LackOfGold"),
			delegate() {
				// Same flow as the gem case: the caller's action runs, then the treasure shop
				// opens unless it is already on screen.
				if (onOkButtonClick != null) {
					onOkButtonClick();
				}
				BaseViewController vc = BaseViewController.PresentedViewController();
				if (vc.GetType() != typeof(TreasureShopViewController)) {
					vc.PresentView(treasureShopViewController);
				}
			}
		);
	}

	public IEnumerator ShowLinesAlertView(string name, string lines) {
		bool done = false;
		// The content callback runs only after the alert has closed, which ends the wait loop
		// below, so a caller that yields on this resumes after the alert is gone.
		linesAlertViewController.content = new LinesAlertViewController.Content(name, lines, delegate() {
			done = true;
		});
		BaseViewController.PresentedViewController().ShowAlertView(linesAlertViewController);
		while(!done) {
			yield return null;
		}
	}

	public IEnumerator ShowLinesAlertView(string message) {
		bool done = false;
		// Same waiting pattern as above, using the plain message form of the content.
		linesAlertViewController.content = new LinesAlertViewController.Content(message, delegate() {
			done = true;
		});
		BaseViewController.PresentedViewController().ShowAlertView(linesAlertViewController);
		while(!done) {
			yield return null;
		}
	}
}
