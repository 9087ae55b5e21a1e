// The console player's main scene (02_Main): the main view with its status, stamina hearts and
// bottom bar, the header counters, the other views (shop, preferences, dungeon and item choice,
// treasure shop, summoning, collections, quest result), the alerts, the tutorial's masks and the
// prefabs these scripts instantiate (quest parameter, dungeon rows, collection cells, treasure rows,
// ending parameter with its music).
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] mainClips = { "battleWin", "callSpirit", "purchaseTreasure", "questResult", "upgradeEquipment", "voice" };
	static readonly string[] itemIds = { Item.HealSmallId, Item.HealLargeId, Item.HealFullId, Item.ResurrectionId };

	static void Main()
	{
		Kit.NewScene();
		// The manager is made first so that it wakes first; its fields are filled last.
		var ui = Kit.Part<MainUIManager>("MainUIManager", null);
		MainCamera();
		Audio(mainClips);

		// The gold and gem counters and the add-gem button stay above every view.
		var header = Kit.Make<HeaderBarController>("headerBarController");
		var main = Kit.Part<MainViewController>("mainViewController", null);
		main.addGemButton = Kit.Part<tk2dUIItem>("addGemButton", header.gameObject);
		main.spiritSprites = new tk2dSprite[3];
		main.spiritBGSprites = new tk2dSprite[3];
		var mainBar = Kit.Part<BottomButtonsController>("bottomButtonsController", main.gameObject);
		mainBar.type = BottomButtonsController.Type.ToSelectDungeon;
		Kit.Fill(mainBar);
		Kit.Make<StaminaSubViewController>("staminaSubViewController", main.gameObject);

		// Item choice: its own bar, which goes to the quest, and a row per item.
		var items = Kit.Make<SelectItemsViewController>("selectItemsViewController");
		var itemsBar = items.bottomButtonsController;
		itemsBar.transform.parent = items.transform;
		itemsBar.type = BottomButtonsController.Type.ToGoQuest;
		SelectItemRow firstRow = null;
		foreach (var id in itemIds) {
			var row = Kit.Part<SelectItemRow>(id, items.gameObject);
			row.itemId = id;
			row.toggleButton = Kit.Part<tk2dUIToggleButton>("toggleButton", row.gameObject);
			row.toggleButton.uiItem = Kit.With<tk2dUIItem>(row.toggleButton);
			Kit.Fill(row);
			if (firstRow == null) firstRow = row;
		}

		var dungeons = Kit.Make<SelectDungeonViewController>("selectDungeonViewController");
		var dungeonRow = dungeons.dungeonRowPrefab.AddComponent<DungeonRow>();
		dungeonRow.uiItem = Kit.With<tk2dUIItem>(dungeonRow);
		Kit.With<tk2dSlicedSprite>(dungeonRow);
		Kit.Fill(dungeonRow);
		dungeonRow.clearTextMesh.text = "Clear";

		var shop = Kit.Make<ShopViewController>("shopViewController");
		shop.setSpiritButtons = new SetSpiritButton[3];
		Kit.Fill(shop);
		for (int i = 0; i < shop.setSpiritButtons.Length; i++) {
			shop.setSpiritButtons[i].index = i;
			Kit.Part<tk2dTextMesh>("label", shop.setSpiritButtons[i].buttonItem.gameObject);
		}

		// The reveal shows the texts and the buttons only at its end.
		var summon = shop.summonSpiritViewController;
		summon.sparklingParticles = new ParticleSystem[1];
		summon.smokeParticles = new ParticleSystem[1];
		summon.largeSparklingParticles = new ParticleSystem[1];
		summon.baseCircleParticles = new ParticleSystem[1];
		summon.additionalCircleParticles = new ParticleSystem[1];
		summon.hiddenObjects = new GameObject[1];
		Kit.Fill(summon);
		Component[] revealed = { summon.nameTextMesh, summon.titleTextMesh, summon.rarityTextMesh, summon.rarityStarTextMesh,
			summon.descriptionTextMesh, summon.levelTextMesh, summon.okButton, summon.cancelButton };
		foreach (var part in revealed) part.transform.parent = summon.hiddenObjects[0].transform;

		var spirits = shop.spiritCollectionViewController;
		Kit.With<tk2dUIItem>(spirits.itemPrefab);
		Label(spirits.itemPrefab.setLabel.AddComponent<tk2dTextMesh>(), "Label.Equip");
		Label(shop.extendSpiritBlockAlertViewController.gameObject, "Label.ExtendSpiritBlock");
		Label(shop.shopHelpAlertViewController.gameObject, "Label.ShopHelp");
		Label(shop.allSpiritsLevelMaxAlertViewController.gameObject, "Label.AllSpiritsLevelMax");
		Sliced(spirits.spiritDetailAlertViewController.setButtonItem);

		var monsters = Kit.Part<MonsterCollectionViewController>("monsterCollectionViewController", null);
		var cell = EngineHost.NewPrefab("itemPrefab").AddComponent<MonsterCollectionItem>();
		cell.uiItem = Kit.With<tk2dUIItem>(cell);
		Kit.With<BoxCollider>(cell);
		Kit.Fill(cell);
		monsters.itemPrefab = cell;
		Kit.Fill(monsters);
		var preferences = Kit.Part<PreferenceViewController>("preferenceViewController", null);
		preferences.monsterCollectionViewController = monsters;
		// The toggle only shows the setting: its row button changes it.
		var notice = Kit.Part<tk2dUIToggleButton>("staminaNotificationToggleButton", preferences.gameObject);
		notice.uiItem = Kit.With<tk2dUIItem>(notice);
		notice.uiItem.enabled = false;
		preferences.staminaNotificationToggleButton = notice;
		Kit.Fill(preferences);
		// The ad icons' markers: a row of four along the foot of the page.
		for (int i = 0; i < preferences.iconSprites.Length; i++) preferences.iconSprites[i].transform.localPosition = new Vector3(110 + 140 * i, 130, 0);
		main.preferenceViewController = preferences;
		ui.preferenceViewController = preferences;

		var result = Kit.Make<QuestResultViewController>("questResultViewController");
		var ending = Kit.With<AudioSource>(result.endingParameterPrefab);
		ending.clip = EngineHost.NewClip("ending", 60);
		ending.playOnAwake = false;
		Label(result.levelUpAlertViewController.gameObject, "Label.LevelUp");

		Kit.Fill(main);
		// The main view is never dismissed: it has no cancel button to show.
		main.cancelButton.gameObject.SetActive(false);

		Kit.Fill(ui);
		ui.alertBackgroundView.AddComponent<tk2dSlicedSprite>();
		ui.questParameterPrefab.AddComponent<QuestParameter>();
		// Lines close by a tap on the lines themselves, never by a cancel button.
		var lines = ui.linesAlertViewController;
		Kit.With<tk2dUIItem>(lines.characterLines);
		lines.characterLines.arrowTextMesh.text = "v";
		lines.cancelButton.gameObject.SetActive(false);
		Label(ui.staminaShopAlertViewController.gameObject, "Label.StaminaShop");

		// The tutorial masks the very sprites that carry (or sit by) the items the player taps.
		var tutorial = Kit.Part<TutorialManager>("TutorialManager", null);
		tutorial.mainViewPlayButton = Sliced(mainBar.playButton);
		tutorial.mainViewShopButton = Sliced(mainBar.shopButton);
		Sliced(itemsBar.playButton);
		Sliced(result.cancelButton);
		Sliced(shop.cancelButton);
		Sliced(spirits.cancelButton);
		tutorial.upgradeWeaponButton = Sliced(shop.weaponRow.upgradeButton);
		tutorial.upgradeShieldButton = Sliced(shop.shieldRow.upgradeButton);
		tutorial.summonSpiritButton = Sliced(shop.summonSpiritButton);
		tutorial.summonOkButton = Sliced(summon.okButton);
		tutorial.firstSpiritSlotButton = shop.setSpiritButtons[0].spiritBGSprite;
		tutorial.firstSpiritSlotUIItem = shop.setSpiritButtons[0].buttonItem;
		tutorial.firstItemButton = Kit.With<tk2dSprite>(firstRow.toggleButton);
		Kit.Fill(tutorial);
	}

	/// <summary>The centered sliced sprite on a button's object.</summary>
	static tk2dSlicedSprite Sliced(Component button)
	{
		var sprite = Kit.With<tk2dSlicedSprite>(button);
		sprite.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
		return sprite;
	}
}
