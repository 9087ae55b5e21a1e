/*
 * Drives the main hub screen. It fills text meshes and spirit sprites from GameData.Instance,
 * subscribes to GameData change events in Start to keep them current, and removes the same
 * handlers in OnDestroy. When a QuestResult object is present in the scene, Start passes it to
 * GameData to apply the quest, destroys it, plays the result clip and presents the quest result
 * view. Each change event redraws only the widgets that depend on it, except an exp change, which
 * redraws everything.
 */
using UnityEngine;

public class MainViewController : BaseViewController {
	public tk2dUIItem addGemButton;

	public SelectItemsViewController selectItemsViewController;
	public ShopViewController shopViewController;
	public TreasureShopViewController treasureShopViewController;
	public PreferenceViewController preferenceViewController;
	public QuestResultViewController questResultViewController;

	public tk2dTextMesh nameTextMesh;
	public tk2dTextMesh levelTextMesh;
	public tk2dTextMesh bestScoreTextMesh;
	public tk2dTextMesh expTextMesh;
	public tk2dTextMesh nextLevelExpTextMesh;
	public tk2dTextMesh weaponTextMesh;
	public tk2dTextMesh shieldTextMesh;
	public tk2dTextMesh hpTextMesh;
	public tk2dTextMesh attackTextMesh;
	public tk2dTextMesh defenseTextMesh;
	public tk2dSprite[] spiritSprites;
	public tk2dSprite[] spiritBGSprites;

	protected override void Awake(){
		base.Awake();
	}

	private void Start(){
		UpdateUIs();
		addGemButton.OnClick += OnAddGemButtonClick;

		GameData.Instance.DidExpChange += DidExpChange;
		GameData.Instance.DidWeaponChange += DidWeaponChange;
		GameData.Instance.DidShieldChange += DidShieldChange;
		GameData.Instance.DidSpiritBlockOpen += DidSpiritBlockOpen;
		GameData.Instance.DidSpiritsInBlockChange += DidSpiritsInBlockChange;

		// The QuestResult is found by type, and its GameObject is destroyed right after GameData
		// consumes it, so a later Start cannot find and apply the same result again.
		QuestResult result = FindObjectOfType(typeof(QuestResult)) as QuestResult;
		if(result != null){
			StatusUpdateResult updatedResult = GameData.Instance.UpdateStatusWithResult(result);
			Destroy (result.gameObject);

			StartCoroutine(AudioManager.PlayClip("questResult", true));
			questResultViewController.UpdateWithResult(updatedResult);

			PresentView(questResultViewController);
		}
	}

	private void OnDestroy(){
		GameData.Instance.DidExpChange -= DidExpChange;
		GameData.Instance.DidWeaponChange -= DidWeaponChange;
		GameData.Instance.DidShieldChange -= DidShieldChange;
		GameData.Instance.DidSpiritBlockOpen -= DidSpiritBlockOpen;
		GameData.Instance.DidSpiritsInBlockChange -= DidSpiritsInBlockChange;
	}

	private void UpdateUIs(){
		HeroLevel level = GameData.Instance.level;
		nameTextMesh.text = level.title;
		nameTextMesh.Commit();
		levelTextMesh.text = "Lv." + level.level;
		levelTextMesh.Commit();
		bestScoreTextMesh.text = GameData.Instance.bestScore.ToString();
		bestScoreTextMesh.Commit();
		expTextMesh.text = GameData.Instance.exp.ToString();
		expTextMesh.Commit();
		// A requirement of 0 or less is shown as "-"; a positive value such as 250 is shown as
		// "250".
		int nextEXP = GameData.Instance.RequiredEXPForNextLevel(level);
		if(nextEXP > 0){
			nextLevelExpTextMesh.text = nextEXP.ToString();
		} else {
			nextLevelExpTextMesh.text = "-";
		}
		nextLevelExpTextMesh.Commit();
		hpTextMesh.text = level.hp.ToString();
		hpTextMesh.Commit();

		UpdateWeaponUI();
		UpdateShieldUI();
		UpdateSpiritsUI();
	}

	private void UpdateWeaponUI(){
		weaponTextMesh.text = GameData.Instance.weapon.name;
		weaponTextMesh.Commit();
		attackTextMesh.text = GameData.Instance.Attack().ToString();
		attackTextMesh.Commit();
	}

	private void UpdateShieldUI(){
		shieldTextMesh.text = GameData.Instance.shield.name;
		shieldTextMesh.Commit();
		defenseTextMesh.text = GameData.Instance.Defense().ToString();
		defenseTextMesh.Commit();
	}

	/// <summary>
	/// Walks spiritSprites by position, so spiritBGSprites and GameData's spiritBlocks need at
	/// least as many entries. An empty block hides its sprite, and the background alpha shows
	/// whether the block is open.
	/// </summary>
	private void UpdateSpiritsUI(){
		int index = 0;
		foreach (tk2dSprite sprite in spiritSprites) {
			Spirit spirit = GameData.Instance.SpiritAtBlockIndex(index);
			if(spirit != null){
				sprite.SetSprite(spirit.spriteName);
				sprite.gameObject.SetActive(true);
			} else {
				sprite.gameObject.SetActive(false);
			}

			bool isOpen = GameData.Instance.spiritBlocks[index];
			Color color = spiritBGSprites[index].color;
			color.a = isOpen ? Spirit.BGAlphaOn : Spirit.BGAlphaOff;
			spiritBGSprites[index].color = color;

			index++;
		}
	}

	/// <summary>
	/// A presented view is needed to push the treasure shop onto. If the treasure shop is already
	/// on top, it is shaken 20 units on x for 0.1 s instead of opening a second copy.
	/// </summary>
	private void OnAddGemButtonClick(){
		if(presentedViewController == null){
			Debug.LogWarning("presentedView is null!");
			return;
		}

		if(presentedViewController.GetType() == typeof(TreasureShopViewController)){
			iTween.ShakePosition(presentedViewController.gameObject, iTween.Hash("x", 20f, "time", 0.1f));
			return;
		}

		presentedViewController.PresentView(treasureShopViewController);
	}

	// Delegates

	public void DidExpChange(){
		// Redraws every widget rather than only the exp text, because UpdateUIs is the routine
		// that refreshes level, title, HP and next-level exp.
		UpdateUIs();
	}

	private void DidWeaponChange(){
		UpdateWeaponUI();
	}

	private void DidShieldChange(){
		UpdateShieldUI();
	}

	/// <summary>
	/// The opened block's index is ignored, and all spirit slots are redrawn.
	/// </summary>
	private void DidSpiritBlockOpen(int index){
		UpdateSpiritsUI();
	}

	private void DidSpiritsInBlockChange(){
		UpdateSpiritsUI();
	}
}
