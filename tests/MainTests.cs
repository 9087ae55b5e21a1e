// The main scene as a player uses it, by taps and waits, reading what the
// scene shows or what the game data holds. Only a test's own call completes or refunds a purchase
// or earns offer-wall points.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its starting state in one of two ways before ToMainScreen: through GameData
/// calls, or by saving raw DataManager keys that the game reads at start. It then drives the main
/// scene through Play commands. Nothing carries over from one test to the next, because the base
/// class resets the engine, the save folder and the statics around every test.
/// </summary>
public class MainTests : GameTest
{
	/// <summary>
	/// These command strings are concatenated into larger scripts, so each one ends with a newline
	/// and Play splits them into one command per line. The waits let each view transition finish
	/// before the next tap.
	/// </summary>
	const string Dungeons = "tap mainViewController/bottomButtonsController/playButton\nwait 2\n";
	/// <summary>
	/// Builds on Dungeons and taps the first dungeon row, so the script ends on that dungeon's item
	/// choice screen.
	/// </summary>
	const string Items = Dungeons + "tap dungeonRowPrefab(Clone)[0]\nwait 2\n";
	const string Go = "tap selectItemsViewController/bottomButtonsController/playButton\n";
	const string Shop = "tap mainViewController/bottomButtonsController/shopButton\nwait 2\n";
	/// <summary>
	/// Taps by the short name, which matches the main screen's button through its path ending.
	/// </summary>
	const string Preferences = "tap preferenceButton\nwait 2\n";
	/// <summary>Into the first dungeon and out again by the pause view's quit, back to the main screen.</summary>
	const string QuestAndBack = Items + Go + "wait 3\ntap pauseButton\nwait 1\ntap quitButton\nwait 4\ntap questResultViewController/cancelButton\nwait 2";
	/// <summary>
	/// The expected alert line for any gem purchase made with too few gems. The stamina shop,
	/// summon, slot and treasure shop tests all share it.
	/// </summary>
	const string LackOfGem = "messageAlertViewController/messageTextMesh: You do not have enough gems. / Tap OK to get more.";
	static readonly string GemPack = MyApplication.BundleIdentifier + ".gem";

	/// <summary>Each line is shown, as "path ending: text".</summary>
	static void Shows(string shown, params string[] lines)
	{
		// The appended newline anchors each expected text to the end of a shown line. Without it,
		// "gemTextMesh: 1" would also pass against "gemTextMesh: 10". The start of the line is not
		// anchored, so a path suffix is enough.
		foreach (var line in lines) Assert.Contains(line + "\n", shown);
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	static void Gold10000()
	{
		GameData.Instance.AddGemsFromTapjoy(1);
		GameData.Instance.ConvertGemToGold(GoldTreasure.List[0]);
	}

	[Fact]
	public void MainScreenShowsTheHeroAndItsCountersFollowEveryChange()
	{
		ToMainScreen();
		var shown = Play("show");
		Shows(shown, "nameTextMesh: Passerby", "levelTextMesh: Lv.1", "bestScoreTextMesh: 0", "/expTextMesh: 0", "nextLevelExpTextMesh: 36",
			"hpTextMesh: 31", "weaponTextMesh: Bare Hand", "attackTextMesh: 8", "shieldTextMesh: None", "defenseTextMesh: 4",
			"goldTextMesh: 0", "gemTextMesh: 0", "timerTextMesh: 12:00", "tap headerBarController/addGemButton",
			"tap mainViewController/bottomButtonsController/shopButton", "tap mainViewController/bottomButtonsController/preferenceButton");
		Assert.DoesNotContain("linesAlertViewController", shown);
		var main = Find<MainViewController>();
		Assert.All(main.spiritSprites, sprite => Assert.False(sprite.gameObject.activeSelf));
		Assert.Equal(new[] { 0.85f, 0.1f, 0.1f }, main.spiritBGSprites.Select(sprite => sprite.color.a));

		// The expected attack and defense add 1 to the level's own values. At level 1, attack 8
		// rises to 10 when Bare Hand (1) becomes Wooden Sword (3), so shown attack equals the
		// level's attack plus weapon strength. Likewise defense 4 rises to 8 with Pod Lid (5), so
		// None adds 1.
		var next = HeroLevel.Levels[1];
		GameData.Instance.LevelUp();
		Gold10000();
		GameData.Instance.AddGemsFromTapjoy(3);
		// The counters update on the same screen, without leaving it, after the data changes.
		Shows(Play("show"), "nameTextMesh: " + next.title, "levelTextMesh: Lv.2", "/expTextMesh: 36", "hpTextMesh: " + next.hp,
			"attackTextMesh: " + (next.attack + 1), "defenseTextMesh: " + (next.defense + 1), "goldTextMesh: 10000", "gemTextMesh: 3");
	}

	[Fact]
	public void StaminaComesBackAPointEvery12MinutesAndWithTimeAway()
	{
		// A saved game left two hours ago with no stamina: the time away fills it at the start.
		DataManager.Instance().Save(0, "staminaTime");
		DataManager.Instance().Save(DateTime.UtcNow.AddHours(-2).Ticks, "lastPause");
		ToMainScreen();
		Assert.Contains("offline seconds: 3600", log.ToString());
		Assert.Equal(5, GameData.Instance.staminaCount);

		// Starting the quest costs a point, which the log records as the change 5 to 4.
		Play(QuestAndBack);
		Assert.Contains("staminaCount: 5 -> 4", log.ToString());
		var hearts = Find<StaminaSubViewController>().fullHeartSpirites;
		Assert.Equal(4, hearts.Count(heart => heart.gameObject.activeSelf));
		Shows(Play("show"), "timerTextMesh: 11:51");
		Shows(Play("wait 60\nshow"), "timerTextMesh: 10:51");
		Play("pause");
		// Pausing schedules a full-stamina notice. Its 651 is the time left on the 10:51 timer (10
		// × 60 + 51 seconds), when the single missing point comes back.
		Assert.Equal(new[] { "Your stamina is full! Time for a quest., , 651" }, AndroidDevice.Notifications);
		Play("resume");
		Assert.Empty(AndroidDevice.Notifications);
		Assert.Contains("offline seconds: 0", log.ToString());
		// Runs 660 s, more than the 651 s left, so the point returns and the timer resets to
		// 12:00.
		EngineHost.Run(660, 0.25f);
		Shows(Play("show"), "timerTextMesh: 12:00");
		Assert.Contains("staminaCount: 4 -> 5", log.ToString());
		Assert.All(hearts, heart => Assert.True(heart.gameObject.activeSelf));
	}

	[Fact]
	public void StaminaShopRefillsForAGemOrLeadsToTheTreasureShop()
	{
		DataManager.Instance().Save(2 * 720, "staminaTime");
		ToMainScreen();
		var shown = Play("tap addStaminaButton\nwait 2\nshow");
		Shows(shown, "staminaShopAlertViewController/label: Refill all your stamina for 1 gem?");
		// The free apps button only starts the GameFeat offer view, as its log line shows. It
		// leaves the alert open for the purchase tap that follows.
		Play("tap staminaShopAlertViewController/freeAppsButton");
		Assert.Contains("GameFeat:start(", log.ToString());
		Shows(Play("tap staminaShopAlertViewController/purchaseButton\nwait 2\nshow"), "messageAlertViewController/titleTextMesh: Shop", LackOfGem);
		// OK on the lack-of-gem alert leads to the treasure shop, whose first row is the free
		// offer wall.
		Shows(Play("tap messageAlertViewController/okButton\nwait 2\nshow"), "treasureRowPrefab(Clone)[0]/amountTextMesh: Free");
		Assert.Equal(2, GameData.Instance.staminaCount);

		GameData.Instance.AddGemsFromTapjoy(1);
		shown = Play("tap treasureShopViewController/cancelButton\nwait 2\ntap addStaminaButton\nwait 2\ntap staminaShopAlertViewController/purchaseButton\nwait 2\nshow");
		// The refill spends the one gem and fills stamina to 5, so the timer rests at 12:00 and
		// the alert closes.
		Shows(shown, "gemTextMesh: 0", "timerTextMesh: 12:00");
		Assert.DoesNotContain("staminaShopAlertViewController", shown);
		Assert.Equal(5, GameData.Instance.staminaCount);
	}

	[Fact]
	public void DungeonRowsOpenOneByOneAndARowLeadsToItsQuest()
	{
		GameData.Instance.AddClearedDungeon(Dungeon.Dungeons[0]);
		ToMainScreen();
		var shown = Play(Dungeons + "show");
		Shows(shown, "dungeonRowPrefab(Clone)[0]/titleTextMesh: Introduction", "dungeonRowPrefab(Clone)[0]/clearTextMesh: Clear",
			"dungeonRowPrefab(Clone)[1]/titleTextMesh: Expert", "dungeonRowPrefab(Clone)[2]/titleTextMesh: ?????",
			"dungeonRowPrefab(Clone)[3]/titleTextMesh: ?????", "tap selectDungeonViewController/rowsParent/dungeonRowPrefab(Clone)[1]");
		Assert.DoesNotContain("[1]/clearTextMesh", shown);
		Assert.DoesNotContain("tap selectDungeonViewController/rowsParent/dungeonRowPrefab(Clone)[2]", shown);
		Assert.DoesNotContain("tap selectDungeonViewController/rowsParent/dungeonRowPrefab(Clone)[3]", shown);

		Shows(Play("tap dungeonRowPrefab(Clone)[1]\nwait 2\nshow"), "tap selectItemsViewController/bottomButtonsController/playButton");
		// The play button switches to the loading scene at once, and the chosen dungeon rides
		// along in a QuestParameter object.
		Assert.Equal("scene 99_Loading\n", Play(Go));
		Assert.Same(Dungeon.Dungeons[1], Find<QuestParameter>().dungeon);
		Assert.Equal("scene 03_Quest\n", Play("wait 3"));
		// Once the quest scene is up, the parameter object no longer exists.
		Assert.Null(Find<QuestParameter>());
	}

	[Fact]
	public void ItemsAreBoughtAndRefundedWithGoldButOldOnesStay()
	{
		// A herb bought on an earlier visit, before this quest.
		Gold10000();
		// Buys the herb on an earlier visit: 10000 gold minus its 500 price leaves the 9500 shown.
		GameData.Instance.ToggleItem(Item.FromId(Item.HealSmallId));
		ToMainScreen();
		var shown = Play(Items + "show");
		Shows(shown, "goldTextMesh: 9500", "medical_herb/priceTextMesh: 500", "elven_potion/nameTextMesh: Elven Potion",
			"spirit_water/priceTextMesh: 50000", "goddess_charm/descriptionTextMesh: Brings you back to life once when you fall.");
		// The elven potion costs 5000, so 9500 drops to 4500. Toggling it off again refunds the
		// full 5000.
		Shows(Play("tap elven_potion/toggleButton\nwait 1\nshow"), "goldTextMesh: 4500");
		Shows(Play("tap elven_potion/toggleButton\nwait 1\nshow"), "goldTextMesh: 9500");

		// The herb was bought before this visit, so its toggle only raises the confirmation alert.
		// The toggle stays on, gold stays at 9500, and the item list is unchanged.
		shown = Play("tap medical_herb/toggleButton\nwait 2\nshow");
		Shows(shown, "messageAlertViewController/titleTextMesh: Confirmation", "messageTextMesh: Items you had before the quest cannot be sold.", "goldTextMesh: 9500");
		Assert.True(Find<SelectItemsViewController>().transform.Find("medical_herb").GetComponentInChildren<tk2dUIToggleButton>().IsOn);
		Assert.Equal(new[] { Item.HealSmallId }, GameData.Instance.items);

		shown = Play("tap messageAlertViewController/okButton\nwait 2\ntap goddess_charm/toggleButton\nwait 2\nshow");
		// The goddess charm costs more than the 9500 on hand, so the purchase is refused with the
		// gold message.
		Shows(shown, "messageAlertViewController/titleTextMesh: Shop", "messageTextMesh: You do not have enough gold. / Tap OK to get more.", "goldTextMesh: 9500");
		// OK on that alert opens the treasure shop. Row [8] is its largest gold treasure.
		Shows(Play("tap messageAlertViewController/okButton\nwait 2\nshow"), "treasureRowPrefab(Clone)[8]/amountTextMesh: 260000");
		Assert.Equal(new[] { Item.HealSmallId }, GameData.Instance.items);
	}

	[Fact]
	public void EachQuestTakesAStaminaPointAndWithoutOneGoLeadsToTheStaminaShop()
	{
		ToMainScreen();
		// Starting from full stamina, five quests bring the count down through 4 to 0.
		for (int count = 4; count >= 0; count--) {
			Assert.Contains("scene 03_Quest", Play(QuestAndBack));
			Assert.Equal(count, GameData.Instance.staminaCount);
		}
		var shown = Play(Items + Go + "wait 3\nshow");
		// A sixth try prints no scene line, so the loading scene never starts. The stamina alert
		// appears instead.
		Assert.DoesNotContain("scene", shown);
		Shows(shown, "messageAlertViewController/titleTextMesh: Stamina", "messageTextMesh: You have no stamina left. / Tap OK to refill it.");
		Shows(Play("tap messageAlertViewController/okButton\nwait 2\nshow"), "staminaShopAlertViewController/label: Refill all your stamina for 1 gem?");
		// The refused start leaves no QuestParameter behind.
		Assert.Null(Find<QuestParameter>());
	}

	[Fact]
	public void EquipmentShopUpgradesOneTierForGold()
	{
		ToMainScreen();
		var shown = Play(Shop + "show");
		// The row shows the current tier and the next one, with the strength gain and the gold
		// price. The upgrade costs 70 for the weapon and 50 for the shield.
		Shows(shown, "weaponRow/oldNameTextMesh: Bare Hand", "weaponRow/newNameTextMash: Wooden Sword", "weaponRow/oldStrengthTextMesh: 1",
			"weaponRow/newStrengthTextMesh: 3 (+2)", "weaponRow/priceTextMesh: 70", "shieldRow/oldNameTextMesh: None",
			"shieldRow/newNameTextMash: Pod Lid", "shieldRow/newStrengthTextMesh: 5 (+4)", "shieldRow/priceTextMesh: 50");
		Shows(Play("tap weaponRow/upgradeButton\nwait 2\nshow"), "messageAlertViewController/titleTextMesh: Shop",
			"messageTextMesh: You do not have enough gold. / Tap OK to get more.");
		Assert.Equal("Bare Hand", GameData.Instance.weapon.name);
		Shows(Play("tap messageAlertViewController/cancelButton\nwait 2\ntap shopViewController/helpButton\nwait 2\nshow"),
			"shopHelpAlertViewController/label: Upgrade your weapon to hit harder and your shield to take less damage. / Each upgrade costs gold.");

		Gold10000();
		shown = Play("tap shopHelpAlertViewController/okButton\nwait 2\ntap weaponRow/upgradeButton\nwait 1\ntap shieldRow/upgradeButton\nwait 1\nshow");
		// Both upgrades are bought: 10000 − 70 − 50 = 9880. Each row then moves on to the
		// following tier and its price.
		Shows(shown, "goldTextMesh: 9880", "weaponRow/oldNameTextMesh: Wooden Sword", "weaponRow/newNameTextMash: Bone Blade",
			"weaponRow/newStrengthTextMesh: 7 (+4)", "weaponRow/priceTextMesh: 150", "shieldRow/oldNameTextMesh: Pod Lid",
			"shieldRow/newNameTextMash: Leather Shield", "shieldRow/newStrengthTextMesh: 7 (+2)", "shieldRow/priceTextMesh: 130");
		// Back on the main screen, attack is 10 (Wooden Sword) and defense is 8 (Pod Lid).
		Shows(Play("tap shopViewController/cancelButton\nwait 2\nshow"), "weaponTextMesh: Wooden Sword", "shieldTextMesh: Pod Lid",
			"attackTextMesh: 10", "defenseTextMesh: 8");
	}

	[Fact]
	public void SummoningTakesFiveGemsFirstFireThenOnlySpiritsBelowTheTopLevel()
	{
		GameData.Instance.AddGemsFromTapjoy(5);
		ToMainScreen();
		var shown = Play(Shop + "tap shopViewController/summonSpiritButton\nwait 4\nshow");
		Assert.DoesNotContain("summonSpiritViewController", shown);
		// The first summon is Fire at Lv. 1, and it takes all five gems.
		Shows(Play("wait 6\nshow"), "hiddenObjects[0]/nameTextMesh: Fire", "titleTextMesh: Spirit of Flame", "rarityTextMesh: Rare",
			"rarityStarTextMesh: ★★★", "descriptionTextMesh: You summoned Fire(Lv. 1)! /  / Burns the monster with fire.",
			"hiddenObjects[0]/levelTextMesh: Lv. 1", "gemTextMesh: 0");
		// A second summon with 0 gems gets the lack-of-gem alert.
		Shows(Play("tap okButton\nwait 2\ntap shopViewController/summonSpiritButton\nwait 2\nshow"), LackOfGem);

		// Every spirit but Ice at the top level: the next summon can only be Ice.
		foreach (var spirit in Spirit.Spirits) GameData.Instance.spirits[spirit.id] = spirit.id == "Ice" ? 0 : 5;
		GameData.Instance.AddGemsFromTapjoy(10);
		// Ice is the only spirit below the top level, so it is the one summoned. The 10 gems drop
		// to 5.
		Shows(Play("tap messageAlertViewController/cancelButton\nwait 2\ntap shopViewController/summonSpiritButton\nwait 10\nshow"),
			"hiddenObjects[0]/nameTextMesh: Ice", "gemTextMesh: 5");
		GameData.Instance.spirits["Ice"] = 5;
		shown = Play("tap okButton\nwait 2\ntap shopViewController/summonSpiritButton\nwait 2\nshow");
		// With every spirit at the top level, the summon is refused with the top-level alert and
		// the 5 gems are not spent.
		Shows(shown, "allSpiritsLevelMaxAlertViewController/label: All your spirits are at the top level!", "gemTextMesh: 5");
	}

	[Fact]
	public void SpiritSlotsOpenForGemsAndTakeOwnedSpiritsMovingThem()
	{
		GameData.Instance.AddGemsFromTapjoy(25);
		// The first summon spends 5 of the 25 gems and gives Fire, leaving 20.
		GameData.Instance.SummonsSpirit();
		ToMainScreen();
		var shown = Play(Shop + "show");
		// Slot 0 starts open and empty ("Set"), while slots 1 and 2 are locked ("Open").
		Shows(shown, "setSpiritButtons[0]/buttonItem/label: Set", "setSpiritButtons[1]/buttonItem/label: Open", "setSpiritButtons[2]/buttonItem/label: Open");
		// Item [1] is Ice at Lv.0, a spirit not owned. Its detail alert is still shown after the
		// set tap. The collection lists at least 16 spirits, up to Time at [15].
		shown = Play("tap setSpiritButtons[0]/buttonItem\nwait 2\ntap itemPrefab(Clone)[1]\nwait 2\ntap setButtonItem\nwait 1\nshow");
		Shows(shown, "spiritDetailAlertViewController/nameTextMesh: Ice", "spiritDetailAlertViewController/levelTextMesh: Lv.0",
			"itemPrefab(Clone)[15]/nameTextMesh: Time");
		shown = Play("tap spiritDetailAlertViewController/cancelButton\nwait 2\ntap itemPrefab(Clone)[0]\nwait 2\nshow");
		Shows(shown, "spiritDetailAlertViewController/nameTextMesh: Fire", "spiritDetailAlertViewController/levelTextMesh: Lv.1");
		Shows(Play("tap setButtonItem\nwait 2\nshow"), "itemPrefab(Clone)[0]/setLabel: Set");
		// Fire, owned at Lv.1, is set into slot 0.
		Assert.Equal("Fire", GameData.Instance.SpiritAtBlockIndex(0).id);

		shown = Play("tap spiritCollectionViewController/cancelButton\nwait 2\ntap setSpiritButtons[1]/buttonItem\nwait 2\nshow");
		Shows(shown, "extendSpiritBlockAlertViewController/priceTextMesh: 10", "extendSpiritBlockAlertViewController/label: Open this spirit slot?");
		// Opening slot 1 costs 10 gems, so 20 drops to 10, and the slot now reads "Set".
		Shows(Play("tap extendSpiritBlockAlertViewController/purchaseButton\nwait 2\nshow"), "gemTextMesh: 10", "setSpiritButtons[1]/buttonItem/label: Set");
		Play("tap setSpiritButtons[1]/buttonItem\nwait 2\ntap itemPrefab(Clone)[0]\nwait 2\ntap setButtonItem\nwait 2\ntap spiritCollectionViewController/cancelButton\nwait 2");
		// Setting Fire into slot 1 moves it out of slot 0, so a spirit sits in only one slot at a
		// time. The slot sprites follow the move.
		Assert.Null(GameData.Instance.SpiritAtBlockIndex(0));
		Assert.Equal("Fire", GameData.Instance.SpiritAtBlockIndex(1).id);
		var slots = Find<ShopViewController>().setSpiritButtons;
		Assert.False(slots[0].spiritSprite.gameObject.activeSelf);
		Assert.True(slots[1].spiritSprite.gameObject.activeSelf);

		Shows(Play("tap setSpiritButtons[2]/buttonItem\nwait 2\ntap extendSpiritBlockAlertViewController/purchaseButton\nwait 2\nshow"), LackOfGem, "gemTextMesh: 10");
		Assert.Equal(new[] { true, true, false }, GameData.Instance.spiritBlocks);
		Play("tap messageAlertViewController/cancelButton\nwait 2\ntap shopViewController/cancelButton\nwait 2");
		var main = Find<MainViewController>();
		// On the main screen, slot 1 now shows Fire and the open-slot alpha of 0.85.
		Assert.True(main.spiritSprites[1].gameObject.activeSelf);
		Assert.Equal(0.85f, main.spiritBGSprites[1].color.a);
	}

	[Fact]
	public void TreasureShopTurnsGemsIntoGoldOpensTheOfferWallAndKeepsTheGemCap()
	{
		ToMainScreen();
		Play("tap addGemButton\nwait 2");
		var scroll = Find<TreasureShopViewController>().scrollableArea;
		scroll.Value = 0.8f;
		// Row [5] costs 1 gem and there are none.
		Shows(Play("tap treasureRowPrefab(Clone)[5]/purchaseButton\nwait 2\nshow"), "messageAlertViewController/titleTextMesh: Shop", LackOfGem);
		var shown = Play("tap messageAlertViewController/okButton\nwait 2\nshow");
		// Inside the treasure shop, OK on the lack-of-gem alert only closes the alert and scrolls
		// back to the top, where the gem rows are.
		Shows(shown, "treasureRowPrefab(Clone)[5]/amountTextMesh: 10000");
		Assert.DoesNotContain("messageAlertViewController", shown);
		Assert.Equal(0f, scroll.Value);

		Play("tap treasureRowPrefab(Clone)[0]/purchaseButton\nwait 1");
		// The free row opens the offer wall. On closing, it fetches the point balance, which is 0
		// here.
		Assert.Contains("OnViewOpened:OFFERWALL\nOnGetTapPointsSucceeded:0\nOnViewClosed:OFFERWALL", log.ToString());
		GameData.Instance.AddGemsFromTapjoy(5);
		// Row [6] is 55000 gold for 5 gems, which takes all the gems just added.
		Shows(Play("tap treasureRowPrefab(Clone)[6]/purchaseButton\nwait 2\nshow"), "goldTextMesh: 55000", "gemTextMesh: 0");
		GameData.Instance.AddGemsFromTapjoy(1000000);
		// The gem count is held at 999999. A further pack purchase (row [4], 130 gems) is refused
		// with the cap error.
		Shows(Play("tap treasureRowPrefab(Clone)[4]/purchaseButton\nwait 2\nshow"), "gemTextMesh: 999999",
			"messageAlertViewController/titleTextMesh: Error", "messageTextMesh: You cannot hold any more gems.");
	}

	[Fact]
	public void GemPacksComeSortedAndOnlyACompletedPurchaseAddsGemsOrRemovesAdsUntilRefunded()
	{
		ToMainScreen();
		var shown = Play("tap addGemButton\nwait 2\nshow");
		// The rows come in this order: the free offer wall, then gem packs by rising price, then
		// gold treasures priced in gems, from 1 gem at [5] to 20 gems at [8].
		Shows(shown, "[0]/amountTextMesh: Free", "[0]/buttonTextMesh: Get", "[1]/amountTextMesh: 5", "[1]/priceTextMesh: $0.99",
			"[2]/amountTextMesh: 30", "[2]/priceTextMesh: $4.99", "[3]/amountTextMesh: 62", "[3]/priceTextMesh: $9.99",
			"[4]/amountTextMesh: 130", "[4]/priceTextMesh: $19.99", "[5]/amountTextMesh: 10000", "[5]/priceTextMesh: 1",
			"[6]/amountTextMesh: 55000", "[7]/amountTextMesh: 120000", "[8]/amountTextMesh: 260000", "[8]/priceTextMesh: 20");

		// A tap alone never completes a store purchase. The store reports failure and no gems are
		// added.
		Shows(Play("tap treasureRowPrefab(Clone)[2]/purchaseButton\nwait 1\nshow"), "gemTextMesh: 0");
		Assert.Contains("OnPurchaseFailed:" + GemPack + "30", log.ToString());
		Assert.Equal(0, Unibiller.GetPurchaseCount(GemPack + "30"));
		// Only a completed purchase adds the 30 gems, and they appear on the next shown frame. A
		// refund takes them back out.
		Unibiller.CompletePurchaseForTest(GemPack + "30");
		Shows(Play("wait 1\nshow"), "gemTextMesh: 30");
		Unibiller.RefundPurchaseForTest(GemPack + "30");
		Shows(Play("wait 1\nshow"), "gemTextMesh: 0");

		var adFree = MyApplication.BundleIdentifier + ".adfree";
		// Completing the ad-free product hides the banner, and refunding it shows the banner
		// again.
		Unibiller.CompletePurchaseForTest(adFree);
		Assert.EndsWith("ToggleAdBanner:False\n", log.ToString());
		Unibiller.RefundPurchaseForTest(adFree);
		Assert.EndsWith("ToggleAdBanner:True\n", log.ToString());
	}

	[Fact]
	public void OfferWallPointsBecomeGemsOnceOutsideQuestsAndVideosPauseTheMusic()
	{
		ToMainScreen();
		TapjoyPlugin.EarnTapPointsForTest(10);
		// Resuming outside a quest reloads the offer-wall points, turns them into gems and
		// announces them.
		var shown = Play("pause\nresume\nwait 2\nshow");
		Shows(shown, "gemTextMesh: 10", "messageAlertViewController/titleTextMesh: Congratulations", "messageTextMesh: You got 10 free gems!");
		// A second resume adds nothing, so the 10 points were turned into gems only once.
		Shows(Play("tap messageAlertViewController/okButton\nwait 2\npause\nresume\nwait 2\nshow"), "gemTextMesh: 10");
		TapjoyPlugin.EarnTapPointsForTest(3);
		// Tapping the free row also fetches points: 10 + 3 = 13.
		Shows(Play("tap addGemButton\nwait 2\ntap treasureRowPrefab(Clone)[0]/purchaseButton\nwait 2\nshow"), "gemTextMesh: 13", "You got 3 free gems!");

		var music = Find<AudioManager>().bgmAudioSource;
		bool playingDuringVideo = true;
		TapjoyPlugin.videoAdStarted += () => playingDuringVideo = music.isPlaying;
		TapjoyPlugin.PlayVideoForTest(true);
		Assert.False(playingDuringVideo);
		Assert.True(music.isPlaying);

		// The script enters a quest from the treasure shop.
		Play("tap messageAlertViewController/okButton\nwait 2\ntap treasureShopViewController/cancelButton\nwait 2\n" + Items + Go + "wait 3");
		TapjoyPlugin.EarnTapPointsForTest(4);
		Play("pause\nresume\nwait 1");
		// Inside a quest, a resume does not reload points, so the gems stay 13.
		Assert.Contains("Not reload tap points in quest", log.ToString());
		Assert.Equal(13, GameData.Instance.gem);
		// After quitting the quest, the next resume turns the 4 waiting points into gems (13 + 4 =
		// 17) and leaves a point balance of 0.
		Play("tap quitButton\nwait 4\ntap questResultViewController/cancelButton\nwait 2\npause\nresume\nwait 2");
		Assert.Equal(17, GameData.Instance.gem);
		Assert.Equal(0, TapjoyPlugin.TapPointsForTest);
	}

	[Fact]
	public void PreferencesKeepTheNoticeToggleAndOfferTheirServices()
	{
		DataManager.Instance().Save(4 * 720, "staminaTime");
		ToMainScreen();
		var shown = Play(Preferences + "show");
		Shows(shown, "preferenceViewController/aboutTextMesh: " + MyApplication.AppName + " - ver.1.0");
		foreach (var button in new[] { "debug", "monsterList", "chat", "staminaNotification", "removeAd", "restoreRemoveAd", "share", "freeApps", "cancel" })
			Shows(shown, "tap preferenceViewController/" + button + "Button");
		// GameFeat icon views are added at four distinct places. The pattern fails on any 0
		// standing alone as an argument.
		var places = log.ToString().Split('\n').Where(line => line.StartsWith("GameFeat:addIconView(")).ToList();
		Assert.Equal(4, places.Distinct().Count());
		Assert.All(places, place => Assert.DoesNotMatch("[(,]0[,)]", place));

		Play("pause\nresume");
		Assert.Contains("Local Notification:", log.ToString());
		Play("tap staminaNotificationButton\nwait 1");
		Assert.False(Find<PreferenceViewController>().staminaNotificationToggleButton.IsOn);
		// Only the log written after this point is checked. This shows the toggle stops new
		// notifications, not the earlier one.
		var before = log.ToString().Length;
		Play("pause\nresume");
		Assert.DoesNotContain("Local Notification:", log.ToString().Substring(before));

		Play("tap removeAdButton\nwait 1\ntap restoreRemoveAdButton\nwait 1\ntap chatButton\nwait 1\ntap freeAppsButton\nwait 1\ntap debugButton\nwait 1");
		foreach (var line in new[] { "OnPurchaseFailed:" + MyApplication.BundleIdentifier + ".adfree", "OnTransactionsRestored:True", "PresentLobiChatRoom", "GameFeat:start(", "OnDebugButtonClick" })
			Assert.Contains(line, log.ToString());
		// The chat button passes its room argument through to the device call.
		Assert.Equal("presentLobiChatRoom(2vin)", AndroidDevice.ChatCalls.Last());
		// With no sharing service, the share button shows an error alert.
		Shows(Play("tap shareButton\nwait 2\nshow"), "messageAlertViewController/titleTextMesh: Error", "messageTextMesh: No sharing service was found.");

		Unibiller.CompletePurchaseForTest(MyApplication.BundleIdentifier + ".adfree");
		foreach (var button in new[] { "removeAdButton", "restoreRemoveAdButton" }) {
			// Each pass first closes the alert left open before it: the share error on the first
			// pass, then the previous confirmation. With the ad-free product owned, both remove-ad
			// buttons only confirm that ads are gone.
			Shows(Play("tap messageAlertViewController/okButton\nwait 2\ntap " + button + "\nwait 2\nshow"),
				"messageAlertViewController/titleTextMesh: Confirmation", "messageTextMesh: You have already removed the ads.");
		}
		Play("tap messageAlertViewController/okButton\nwait 2\ntap preferenceViewController/cancelButton\nwait 2");
		Assert.EndsWith("GameFeat:iconStopAd()\nGameFeat:removeIconAd()\n", log.ToString().Replace("\r", ""));
		Assert.False(Restart().useStaminaNotification);
	}

	[Fact]
	public void MonsterCollectionShowsADungeonAPageWithDefeatedMonstersOnly()
	{
		GameData.Instance.AddDefeatedMonster(Dungeon.Dungeons[0].monsters[0]);
		ToMainScreen();
		var shown = Play(Preferences + "tap monsterListButton\nwait 2\nshow");
		// Each page lists one dungeon. The first page has no previous button.
		Shows(shown, "monsterCollectionViewController/subTitleTextMesh: Introduction", "tap monsterCollectionViewController/itemsParent/itemPrefab(Clone)[0]",
			"tap monsterCollectionViewController/nextButton");
		Assert.DoesNotContain("itemPrefab(Clone)[1]", shown);
		Assert.DoesNotContain("previousButton", shown);
		Shows(Play("tap itemPrefab(Clone)[0]\nwait 2\nshow"), "monsterDetailAlertViewController/nameTextMesh: Littel Orge");

		shown = Play("tap monsterDetailAlertViewController/cancelButton\nwait 2\ntap nextButton\nwait 2\nshow");
		// The second dungeon is uncleared and shows as ????? with no monsters. The previous button
		// leads back to the first page.
		Shows(shown, "monsterCollectionViewController/subTitleTextMesh: ?????", "tap monsterCollectionViewController/previousButton");
		Assert.DoesNotContain("tap monsterCollectionViewController/itemsParent", shown);
		Shows(Play("tap previousButton\nwait 2\nshow"), "subTitleTextMesh: Introduction", "tap monsterCollectionViewController/itemsParent/itemPrefab(Clone)[0]");
	}

	[Fact]
	public void ATouchReachesOnlyTheFrontLayer()
	{
		// The king's lines are an alert: the main buttons behind them take no tap.
		ToMainScreen(tutorial: true);
		// After 4 s the king's lines cover the screen, so the play button behind them takes no
		// tap.
		Assert.StartsWith("nothing to tap", Play("wait 4\ntap playButton"));
		// Then the tutorial waits for the play button it highlights, the only item a tap reaches.
		var taps = Play("tap characterLines\nwait 2\nshow").Split('\n').Where(line => line.StartsWith("tap "));
		Assert.Equal(new[] { "tap mainViewController/bottomButtonsController/playButton" }, taps);
		Assert.StartsWith("nothing to tap", Play("tap shopButton"));

		// Paused in the quest, the panels behind the pause view take no tap.
		Assert.Contains("scene 03_Quest", Play("tap playButton\nwait 2\ntap dungeonRowPrefab(Clone)[0]\nwait 2\n" + Go + "wait 10\ntap pauseButton"));
		var game = GameManager.Instance();
		int hp = game.gameViewController.currentMonster.hp, point = game.point;
		// The panels are sorted by number. All nine displayed panels must refuse a tap.
		var panels = Kit.Live<NumberPanel>().Where(panel => panel.IsDisplayed()).OrderBy(panel => panel.Number()).ToList();
		Assert.Equal(9, panels.Count);
		Assert.All(panels, panel => Assert.StartsWith("nothing to tap", Play("tap " + panel.name)));
		Assert.Equal(new[] { hp, point }, new[] { game.gameViewController.currentMonster.hp, game.point });
	}

	[Fact]
	public void TutorialLeadsThroughTheFirstQuestThenShopSpiritsAndItemsGivingEachRewardOnce()
	{
		var shown = ToMainScreen(tutorial: true) + Play("wait 4\nshow");
		Shows(shown, "characterLines/textMesh: King: Welcome, hero! Monsters have filled our dungeons. / Please go and clear the first one!");
		shown = Play("tap characterLines\nwait 2\n" + Dungeons + "show");
		Shows(shown, "tap selectDungeonViewController/rowsParent/dungeonRowPrefab(Clone)[0]");
		Assert.DoesNotContain("tap selectDungeonViewController/rowsParent/dungeonRowPrefab(Clone)[1]", shown);
		Assert.Contains("scene 03_Quest", Play("tap dungeonRowPrefab(Clone)[0]\nwait 2\n" + Go + "wait 10"));
		// The first quest moves the tutorial to its first-quest step and logs Tutorial:1.
		Assert.Equal(GameData.TutorialStepFirstQuest, GameData.Instance.tutorialStep);
		Assert.Contains("Tutorial:1", log.ToString());

		// Back with a result: the shop, its gold for the upgrades, gems for a summon, the slot, the items.
		shown = Play("tap pauseButton\nwait 1\ntap quitButton\nwait 8\nshow");
		Shows(shown, "characterLines/textMesh: King: Well done! You came back alive.");
		shown = Play("tap characterLines\nwait 8\ntap characterLines\nwait 8\ntap characterLines\nwait 2\ntap questResultViewController/cancelButton\nwait 2\n" + Shop + "wait 6\ntap characterLines\nwait 8\nshow");
		Shows(shown, "characterLines/textMesh: You got 120 gold!", "goldTextMesh: 120");
		shown = Play("tap characterLines\nwait 2\ntap weaponRow/upgradeButton\nwait 1\ntap shieldRow/upgradeButton\nwait 8\ntap characterLines\nwait 8\nshow");
		Shows(shown, "characterLines/textMesh: You got 5 gems!", "goldTextMesh: 0", "gemTextMesh: 5");
		shown = Play("tap characterLines\nwait 2\ntap shopViewController/summonSpiritButton\nwait 10\ntap okButton\nwait 8\nshow");
		Shows(shown, "characterLines/textMesh: King: Now set the spirit in a slot so it joins your quests.", "gemTextMesh: 0");
		Play("tap characterLines\nwait 2\ntap setSpiritButtons[0]/buttonItem\nwait 2\ntap itemPrefab(Clone)[0]\nwait 2\ntap setButtonItem\nwait 2\ntap spiritCollectionViewController/cancelButton\nwait 8");
		Assert.Equal("Fire", GameData.Instance.SpiritAtBlockIndex(0).id);
		shown = Play("tap characterLines\nwait 2\ntap shopViewController/cancelButton\nwait 2\n" + Items + "wait 6\ntap characterLines\nwait 8\nshow");
		Shows(shown, "characterLines/textMesh: You got 500 gold!", "goldTextMesh: 500");
		Shows(Play("tap characterLines\nwait 2\ntap medical_herb/toggleButton\nwait 8\ntap characterLines\nwait 2\nshow"), "goldTextMesh: 0");
		Assert.Contains("scene 03_Quest", Play(Go + "wait 3"));
		// Starting the quest from the item screen moves the tutorial to its restart step and logs
		// Tutorial:5.
		Assert.Equal(GameData.TutorialStepReStart, GameData.Instance.tutorialStep);
		Assert.Contains("Tutorial:5", log.ToString());

		// The step setter ignores a move back to an earlier step. The gold reward of that step is
		// not paid again, so gold stays 0 and the step stays at restart.
		GameData.Instance.tutorialStep = GameData.TutorialStepGotEquipGold;
		Assert.Equal(0, GameData.Instance.gold);
		Assert.Equal(GameData.TutorialStepReStart, GameData.Instance.tutorialStep);
	}
}
