/*
 * Holds the player's saved progress in a lazily created singleton: score, experience and level,
 * gold, gems, equipment, spirits and their slots, items, stamina, quest records and tutorial step.
 * On the first access to Instance, LoadData fills every backing field from DataManager without
 * saving anything or raising events. After that, changes go through setters or methods that
 * validate or clamp the value and write it back through DataManager under its own key. Some of
 * these also raise a matching Did... event for listeners. Stamina is kept as accumulated seconds
 * and read as whole points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameData
{
	/// <summary>
	/// These are upper bounds. The gold setter clamps into 0..MAX_GOLD, while the gem setter only
	/// caps from above.
	/// </summary>
	private static readonly long MAX_GOLD = 999999999999;
	private static readonly int MAX_GEM = 999999;
	/// <summary>
	/// One summon costs this many gems, and reaching the summon-gems tutorial step grants the same
	/// amount.
	/// </summary>
	private static readonly int SUMMONS_GEM_PRICE = 5;
	/// <summary>
	/// A spirit's summon count doubles as its level. SummonsSpirit stops picking a spirit once its
	/// count reaches this value.
	/// </summary>
	private static readonly int MAX_SPIRIT_LEVEL = 5;
	
	public static readonly int MaxStaminaCount = 5;
	/// <summary>
	/// Stamina is stored in seconds. Every 720 seconds make one point, so a full meter of 5 points
	/// is 3600 seconds.
	/// </summary>
	private static readonly int StaminaIntervalSeconds = 12 * 60; //12 min
	private static readonly int MaxStaminaTime = MaxStaminaCount * StaminaIntervalSeconds;

	private const string KeyBestScore    = "bestScore";
	private const string KeyEXP          = "eXP";
	private const string KeyGold         = "gold";
	private const string KeyGem          = "gem";
	private const string KeyWeaponId     = "weaponId";
	private const string KeyShieldId     = "shieldId";
	private const string KeySpiritBlocks = "spiritBlocks";
    private const string KeySpiritsInBlock = "spiritsInBlock";
	private const string KeySpirits      = "spirits";
	private const string KeyItems        = "items";
	private const string KeyLastPauseTime  = "lastPause";
	private const string KeyStaminaTime  = "staminaTime";
	private const string KeyUseStaminaNotification = "staminaNotification";
	private const string KeyDefeatedMonsters = "defeatedMonsters";
	private const string KeyClearedDungeonIds  = "clearedDungeonIds";
	private const string KeyIsFirstClear = "firstClear";
	private const string KeyTutorialStep = "tutorialStep";
	
	/// <summary>
	/// Tutorial steps in order. The tutorialStep setter accepts only larger values, and entering
	/// steps 2, 3 or 4 grants a reward.
	/// </summary>
	public const int TutorialStepStart          = 0x0;
    public const int TutorialStepFirstQuest     = 0x1;
	public const int TutorialStepGotEquipGold   = 0x2;
	public const int TutorialStepGotSummonGems  = 0x3;
	public const int TutorialStepBuyItem        = 0x4;
	public const int TutorialStepReStart        = 0x5;
	public const int TutorialStepFinished       = 99;
	
	public event Action DidExpChange;
	public event Action DidGoldChange;
	public event Action DidGemChange;
	public event Action DidWeaponChange;
	public event Action DidShieldChange;
	public event Action DidSpiritsChange;
	public event Action DidSpiritsInBlockChange;
	public event Action DidStaminaCountChange;
	public event DidSpiritBlockOpenHandler DidSpiritBlockOpen;
	public event DidItemUseHandler DidItemUse;
	
	private static GameData instance;
	public static GameData Instance {
		get {
			// The first read constructs the instance and runs LoadData; later reads return that
			// same object.
			if(instance==null) {
				instance = new GameData();
				instance.Init();
			}
			return instance;
		}
	}
	
	private void Init()
	{
		// 前回このクラスを開いたときにセーブした値を読み出す
		LoadData();
	}
	
#region BestScore
	private int _bestScore;
	
	/// <summary>
	/// Saved on every set, but no event is raised. UpdateStatusWithResult assigns it only when a
	/// quest beats the stored score.
	/// </summary>
	public int bestScore {
		get {
			return _bestScore;
		}
		private set {
			_bestScore = value;
			// 中身をセーブして行く
			DataManager.Instance().Save(value, KeyBestScore);
		}
	}
	#endregion

#region EXP / Level
	public void LevelUp()
	{
		// Does nothing outside debug builds.
		if(!Debug.isDebugBuild) {
			return;
		}
		
		HeroLevel nextLevel = NextLevel(this.level);
		if (nextLevel == null) {
			return;
		}
		// Sets exp to exactly the next level's threshold. With exp 15 and a next threshold of 30,
		// exp grows by 15.
		this.exp += nextLevel.exp-this.exp;
	}
	
	private int _exp;
	
	public int exp {
		get {
			return _exp;
		}
		private set {
			_exp = value;
			// 中身をセーブして行く
			DataManager.Instance().Save(_exp, KeyEXP);
			// Clearing the cached level makes the level getter recompute it from the new exp on
			// its next read.
			_level = null;
			if (DidExpChange != null) {
				DidExpChange();
			}
		}
	}
	
	private HeroLevel _level;
	public HeroLevel level {
		get {
			if (_level == null) {
				// Counts entries from the start of HeroLevel.Levels until one needs more exp than
				// the player has. The last entry counted is the level. With thresholds 0, 10, 30
				// and exp 15, count is 2 and index is 1. If even the first entry needs more, index
				// is -1, an error is logged and null is returned uncached.
				int count = 0;
				foreach (HeroLevel heroLevel  in HeroLevel.Levels) {
					if (exp < heroLevel.exp) {
						break;
					}
					count++;
				}
				int index = count-1;
				if (index < 0 || index >= HeroLevel.Levels.Length) {
					Debug.LogError("Invalid Index: " + index);
					
				} else {
					_level = HeroLevel.Levels[index];
				}
			}
			
			return _level;
		}
	}
	
	/// <summary>
	/// The result is measured from the current exp, not from the given level's threshold. It is -1
	/// when the given level has no successor.
	/// </summary>
	public int RequiredEXPForNextLevel(HeroLevel level)
	{
		HeroLevel nextLevel = NextLevel(level);
		if (nextLevel == null) {
			return -1;
		}
		return nextLevel.exp - exp;
	}
	
	private HeroLevel NextLevel(HeroLevel level)
	{
		// Uses level.level as the array index of the following entry, so level numbers are one
		// more than their own index; SetTestData reads Levels[data.level-1] the same way.
		if (level.level >= HeroLevel.Levels.Length) {
			return null;
		}
		return HeroLevel.Levels[level.level];
	}
	
	public int Attack()
	{
		// Adds the level's base stat to the equipped gear's strength. When nothing is saved,
		// LoadData fills the gear with the first list entry.
		return level.attack + weapon.strength;
	}
	
	public int Defense()
	{
		return level.defense + shield.strength;
	}
	#endregion
	
#region GOLD
	private long _gold;
	
	public long gold {
		get {
			return _gold;
		}
		private set {
			// Out-of-range values are clamped rather than rejected, and the clamped value is still
			// saved and announced. For example, 30 minus 50 stores 0.
			if (value < 0) {
				Debug.LogError("Invalid Gold: " + value);
				_gold = 0;
			} else if (value > MAX_GOLD) {
				Debug.LogError("Invalid Gold: " + value);
				_gold = MAX_GOLD;
			} else {
				_gold = value;
			}
			DataManager.Instance().Save(_gold, KeyGold);
			if (DidGoldChange != null) {
				DidGoldChange();
			}
		}
	}
	
	#endregion
	
#region GEM
	private int _gem;
	
	public int gem {
		get {
			return _gem;
		}
		private set {
			// Capped only from above: 999990 plus 20 stores 999999.
			_gem = Mathf.Min(value, MAX_GEM);
			DataManager.Instance().Save(_gem, KeyGem);
			if (DidGemChange != null) {
				DidGemChange();
			}
		}
	}
	
	public bool CanAddGems(GemTreasure treasure) {
		// Lets callers check before granting a treasure, since the setter's cap would drop part of
		// it. With 999990 gems, an amount of 20 returns false.
		return gem + treasure.amount <= MAX_GEM; 
	}
	#endregion
	
#region Weapon
	private Weapon _weapon;
	
	public Weapon weapon {
		get {
			return _weapon;
		}
		private set {
			// The value must not be null, because its id is read for logging and saving.
			_weapon = value;
			Debug.Log("Weapon:"+_weapon.id);
			DataManager.Instance().Save(_weapon.id, KeyWeaponId);
			if(DidWeaponChange != null){
				DidWeaponChange();
			}
		}
	}
	
	public bool UpgradeWeapon()
	{
		// Returns false at the last weapon or when gold is short. Otherwise it pays first and then
		// equips, so DidGoldChange fires before DidWeaponChange.
		Weapon nextWeapon = Weapon.NextWeapon(weapon);
		if (nextWeapon == null) {
			return false;
		}
		
		if (gold < nextWeapon.price) {
			Debug.LogError("Lack of Gold: " + gold + " < " + nextWeapon.price);
			return false;
		}
		gold -= nextWeapon.price;
		weapon = nextWeapon;
		return true;
	}
	#endregion
	
#region Shield
	private Shield _shield;
	
	public Shield shield {
		get {
			return _shield;
		}
		private set {
			_shield = value;
			Debug.Log("Shield:"+_shield.id);
			DataManager.Instance().Save(_shield.id, KeyShieldId);
			if(DidShieldChange != null){
				DidShieldChange();
			}
		}
	}
	
	public bool UpgradeShield()
	{
		// Same flow as UpgradeWeapon: null from NextShield means no upgrade is available, and gold
		// is paid before the shield is equipped.
		Shield nextShield = Shield.NextShield(shield);
		if (nextShield == null) {
			return false;
		}
		
		if (gold < nextShield.price) {
			Debug.LogError("Lack of Gold: " + gold + " < " + nextShield.price);
			return false;			
		}
		gold -= nextShield.price;
		shield = nextShield;
		return true;
	}
	#endregion
#region Spirit

	public delegate void DidSpiritBlockOpenHandler(int index);

	/// <summary>
	/// One flag per spirit slot, true when the slot is open. spiritIdsInBlock holds the occupant
	/// for the same index.
	/// </summary>
	private List<bool> _spiritBlocks;
	public List<bool> spiritBlocks {
		get {
			return _spiritBlocks;
		}
	}
	
	public int PriceToOpenSpiritBlock(int index)
	{
		// Cost grows with the index: slot 0 is free, slot 1 costs 10 gems and slot 2 costs 20.
		return index * 10;
	}
	
	public bool HasGemToOpenSpiritBlock(int index)
	{
		return gem >= PriceToOpenSpiritBlock(index); 
	}
	
	public bool OpenSpiritBlock(int index)
	{
		// The checks run in order: index range, already open, then gem balance. Any failure logs
		// and returns false with nothing changed.
		if (index < 0 || index >= spiritBlocks.Count) {
			Debug.LogError("Invalid Index: " + index);
			return false;
		}
		
		if (spiritBlocks[index]) {
			Debug.LogError("Already Opened: " + index);
			return false;
		}
		
		if (!HasGemToOpenSpiritBlock(index)) {
			Debug.LogError("Lack of gem: " + gem + ", index:" + index);
			return false;
		}
		
		spiritBlocks[index] = true;
		gem -= PriceToOpenSpiritBlock(index);
		// The opened flag is saved after the gems are paid, so DidGemChange fires before
		// DidSpiritBlockOpen.
		DataManager.Instance().SaveList(spiritBlocks, KeySpiritBlocks);
		if (DidSpiritBlockOpen != null) {
			DidSpiritBlockOpen(index);
		}
		
		return true;
	}
	
	/// <summary>
	/// Entry i is the id of the spirit placed in slot i, or an empty string when the slot is empty.
	/// </summary>
	private List<string> _spiritIdsInBlock;
    private List<string> spiritIdsInBlock {
        get {
        	return _spiritIdsInBlock;
        }
	}
	
	public Spirit SpiritAtBlockIndex(int index)
	{
		string spiritId = spiritIdsInBlock[index];
		if (spiritId.Equals(string.Empty)) {
			return null;
		}
		return Spirit.FindById(spiritId);
	}
	
	public bool IsSpiritInBlock(Spirit spirit)
	{
		return spiritIdsInBlock.Contains(spirit.id);
	}
	
	public bool SetSpiritToBlock(Spirit spirit, int index)
	{
		// Only an opened slot accepts a spirit.
		if (!spiritBlocks[index]) {
			Debug.LogError("Not Extended: " + index);
			return false;
		}
		
        // A spirit sits in at most one slot, so any earlier slot holding it is emptied first. For
        // example, [Fire, empty, empty] with Fire set to slot 2 becomes [empty, empty, Fire]. Any
        // other spirit already in the target slot is overwritten.
        int alreadySetIndex = spiritIdsInBlock.IndexOf(spirit.id);
		if (alreadySetIndex != -1) {
        	spiritIdsInBlock[alreadySetIndex] = string.Empty;
		}
		spiritIdsInBlock[index] = spirit.id;
		
		DataManager.Instance().SaveList(spiritIdsInBlock, KeySpiritsInBlock);
		if (DidSpiritsInBlockChange != null) {
			DidSpiritsInBlockChange();
		}
		
		return true;
	}
	
	/// <summary>
	/// Maps a spirit id to how many times it was summoned. That count is compared against
	/// MAX_SPIRIT_LEVEL.
	/// </summary>
	private Dictionary<string, int> _spirits;
	public Dictionary<string, int> spirits {
		get {
			return _spirits;
		}
	}
	
	private void AppendSpirit(Spirit spirit)
	{
		// A missing id starts at 0, so the increment yields 1 on the first summon.
		if (!spirits.ContainsKey(spirit.id)) {
			spirits[spirit.id] = 0;
		}
		spirits[spirit.id]++;
		DataManager.Instance ().SaveDictionary(spirits, KeySpirits);
		
		if (DidSpiritsChange != null) {
			DidSpiritsChange();
		}
	}
	
	public int CountSpirit(Spirit spirit)
	{
		
		if (!spirits.ContainsKey(spirit.id)) {
			return 0;
		}
		return spirits[spirit.id];
	}
	#endregion
	
#region Item

	private List<string> _items;
	public List<string> items {
		get {
			return _items;
		}
	}
	
	public bool HasItem(string itemId)
	{
		return _items.Contains(itemId);
	}
	
	public bool ToggleItem(Item item)
	{
		// Buying adds the id and deducts the price. Toggling an owned item removes it and refunds
		// the full price, so buying and then unbuying leaves gold unchanged.
		if (!HasItem(item.id)) {
			if (gold < item.price) {
				Debug.LogError("Lack of Gold: " + gold + " < " + item.price);
				return false;
			}
			_items.Add(item.id);
			gold -= item.price;
		} else {
			_items.Remove(item.id);
			gold += item.price;
		}
		
		// This method raises no item event; only the gold setter's DidGoldChange fires.
		DataManager.Instance().SaveList(_items, KeyItems);
		return true;
	}
	
	public delegate void DidItemUseHandler(string itemId);
	public bool UseItem(string itemId)
	{
		if (!HasItem(itemId)) {
			Debug.Log("Item Not Found: " + itemId);
			return false;
		}
		
		// Using an item consumes it with no refund, unlike toggling it off.
		_items.Remove(itemId);
		DataManager.Instance().SaveList(_items, KeyItems);
		if (DidItemUse != null) {
			DidItemUse(itemId);
		}
		return true;
	}
	#endregion
	
#region Stamina
	private long _lastPauseTime;
	
	private long lastPauseTime {
		get {
			return _lastPauseTime;
		}
		set {
			// Rejects a time earlier than the stored one. The loaded default of -1 means no pause
			// was ever saved.
			if (value < _lastPauseTime) {
				Debug.LogError("Invalid LastPauseTime: " + value + " < " + _lastPauseTime);
				return;
			}
			_lastPauseTime = value;
			DataManager.Instance().Save(_lastPauseTime, KeyLastPauseTime);
		}
	}
	
	private int _staminaTime;
	private int staminaTime {
		get {
			return _staminaTime;
		}
		set {
			// The point count is taken before and after the change, so DidStaminaCountChange fires
			// only when a whole point changes. Going from 1439 to 1440 seconds moves from 1 to 2
			// points; going from 1440 to 1441 fires nothing.
			int currentCount = staminaCount;
			_staminaTime = Mathf.Clamp(value, 0, MaxStaminaTime);
			DataManager.Instance().Save(_staminaTime, KeyStaminaTime);
			int newCount = staminaCount;
			if (currentCount != newCount) {
				Debug.Log("staminaCount: " + currentCount + " -> " + newCount);
				if (DidStaminaCountChange != null) {
					DidStaminaCountChange();
				}
			}
		}
	}
	
	public int staminaCount {
		get {
			// Integer division: 1500 seconds gives 2 points, and the full 3600 gives 5.
			return staminaTime / StaminaIntervalSeconds;
		}
	}
	
	private bool _useStaminaNotification;
	public bool useStaminaNotification {
		get {
			return _useStaminaNotification;
		}
		set {
			_useStaminaNotification = value;
			DataManager.Instance().Save(_useStaminaNotification, KeyUseStaminaNotification);
		}
	}
	#endregion
	
#region QuestResult
	
	private List<string> _defeatedMonsterIds;
	private List<string> defeatedMonsterIds {
		get {
			return _defeatedMonsterIds;
		} 
	}
	
	public bool IsMonsterDefeated(Monster monster)
	{
		return defeatedMonsterIds.Contains(monster.id);
	}
	
	public bool AddDefeatedMonster(Monster monster)
	{
		if (IsMonsterDefeated(monster)) {
			return false;
		}
		defeatedMonsterIds.Add(monster.id);
		DataManager.Instance().SaveList(defeatedMonsterIds, KeyDefeatedMonsters);
		return true;
	}
	
	
	private List<string> _clearedDungeonIds;
	private List<string> clearedDungeonIds {
		get {
			return _clearedDungeonIds;
		} 
	}
	
	public bool IsDungeonCleared(Dungeon dungeon)
	{
		return clearedDungeonIds.IndexOf(dungeon.id) != -1;
	}
	
	public bool AddClearedDungeon(Dungeon dungeon)
	{
		if (IsDungeonCleared(dungeon)) {
			Debug.Log("Already Dungeon Cleared: " + dungeon.id);
			return false;
		}
		clearedDungeonIds.Add(dungeon.id);
		DataManager.Instance().SaveList(clearedDungeonIds, KeyClearedDungeonIds);
		return true;
	}
	
	private bool _isFirstClear;
	public bool isFirstClear {
		get {
			return _isFirstClear;
		}
		set {
			_isFirstClear = value;
			DataManager.Instance().Save(_isFirstClear, KeyIsFirstClear);
		}
	}
	#endregion
	
#region Tutorial
	private int _tutorialStep;
	public int tutorialStep {
		get {
			return _tutorialStep;
		}
		set {
			// Steps only move forward. Rewards follow the step actually stored, so jumping
			// straight from step 1 to step 4 grants only step 4's gold.
			if (_tutorialStep >= value) {
				Debug.LogError("Invalid value: " + _tutorialStep + " >= " + value);
				return;
			}
			_tutorialStep = value;
			DataManager.Instance().Save(_tutorialStep, KeyTutorialStep);
			
			switch (_tutorialStep) {
			case TutorialStepGotEquipGold:
				// Grants gold equal to the prices of the entries at index 1 in the weapon and
				// shield lists.
				gold += Weapon.List[1].price + Shield.List[1].price;
				break;
			case TutorialStepGotSummonGems:
				gem += SUMMONS_GEM_PRICE;
				break;
			case TutorialStepBuyItem:
				gold += Item.FromId("medical_herb").price;
				break;
			}
		}
	}
	#endregion
	
	// 前回このクラスを開いたときにセーブした値を読み出す
	private void LoadData()
	{
		// Writes the backing fields directly, bypassing the setters, so loading triggers no saves,
		// clamps or events.
		_bestScore = DataManager.Instance().Load(KeyBestScore, 0);
		_exp       = DataManager.Instance().Load(KeyEXP, 0);
		_gold      = DataManager.Instance().Load<long>(KeyGold, 0L);
		_gem       = DataManager.Instance().Load(KeyGem, 0);
		
		// Weapon
		string weaponId  = DataManager.Instance().Load<string>(KeyWeaponId, null);
		// A missing or unknown saved id falls back to the first weapon in the list.
		_weapon   = (weaponId != null) ? Weapon.FindById(weaponId) : null;
		if (weapon == null) {
			_weapon = Weapon.List[0];
		}
		
		// Shield
		string shieldId = DataManager.Instance().Load<string>(KeyShieldId, null);
		_shield   = (shieldId != null) ? Shield.FindById(shieldId) : null;
		if (shield == null) {
			_shield = Shield.List[0];
		}
		
		// Spirit Block
		_spiritBlocks = DataManager.Instance().LoadList(KeySpiritBlocks,
				new List<bool>() { true, false, false });
		// By default there are three slots with only the first open, plus three empty placements.
		_spiritIdsInBlock = DataManager.Instance().LoadList(KeySpiritsInBlock,
				new List<string>() { string.Empty, string.Empty, string.Empty });
		_spirits = DataManager.Instance().LoadDictionary(KeySpirits, new Dictionary<string, int>());
		
		// Item
		_items = DataManager.Instance().LoadList(KeyItems, new List<string>());
		
		// Stamina
		_lastPauseTime = DataManager.Instance().Load<long>(KeyLastPauseTime, -1L);
		// A new player starts with a full 3600-second meter. A pause time of -1 tells
		// AddOfflineSecondsToStaminaTime that no pause has been saved.
		_staminaTime = DataManager.Instance().Load(KeyStaminaTime, MaxStaminaTime);
		_useStaminaNotification = DataManager.Instance().Load(KeyUseStaminaNotification, true);
		
		// QuestResult
		_defeatedMonsterIds = DataManager.Instance().LoadList(KeyDefeatedMonsters, new List<string>());
		_clearedDungeonIds = DataManager.Instance().LoadList(KeyClearedDungeonIds, new List<string>());
		
		// Tutorial
		_isFirstClear = DataManager.Instance().Load(KeyIsFirstClear, true);
		_tutorialStep = DataManager.Instance().Load(KeyTutorialStep, TutorialStepStart);
	}
	
#region Summons

	public bool HasEnoughGemToSummonSpirit() {
		return gem >= SUMMONS_GEM_PRICE;
	}
	
	public bool AreAllSpiritsMaxLevel()
	{
		foreach (Spirit spirit in Spirit.Spirits) {
			// Returns false as soon as any spirit's count is below the maximum.
			if (CountSpirit(spirit) < MAX_SPIRIT_LEVEL) {
				return false;
			}
		}
		return true;
	}
	
	public Spirit SummonsSpirit()
	{
		if (!HasEnoughGemToSummonSpirit()) {
			return null;
		}
		
		Spirit spirit;
		// When no spirit is owned yet, the summon yields the spirit with id Fire. Later summons
		// pick at random and redraw until a spirit below the maximum count comes up.
		if (spirits.Keys.Count == 0) {
			//first spirit
			spirit = Spirit.FindById("Fire");
			
		} else {
			do {
				int index = UnityEngine.Random.Range(0, Spirit.Spirits.Length);
				spirit = Spirit.Spirits[index];
			} while (CountSpirit(spirit) >= MAX_SPIRIT_LEVEL);
		}
		
		// Gems are paid before the spirit is added, so DidGemChange fires before DidSpiritsChange.
		gem -= SUMMONS_GEM_PRICE;
		AppendSpirit(spirit);
		return spirit;
	}
	#endregion
	
#region QuestResult Calculation
	
	public StatusUpdateResult UpdateStatusWithResult(QuestResult result)
	{
		// Built before any change, so it records the old level and best score. Its isLevelUp reads
		// the level after exp is added below.
		StatusUpdateResult statusUpdateResult = new StatusUpdateResult(result);
		
		if (result.point > bestScore) {
			bestScore = result.point;
		}
		
		gold += statusUpdateResult.gold;
		exp += statusUpdateResult.exp;
		if (result.isFirstClear) {
			gem += statusUpdateResult.gemsForFirstClear;
		}
		
		//Level up
		if (statusUpdateResult.isLevelUp) {
			// Each level gained pays one gem, and stamina is refilled. Going from level 3 to level
			// 5 adds 2 gems and sets staminaTime to 3600.
			int levelDiff = level.level - statusUpdateResult.oldLevel.level;
			gem += levelDiff;
			
			staminaTime = MaxStaminaTime;
		}
		
		return statusUpdateResult;
	}
	#endregion
	
#region Stamina
	public void CountUpStaminaTime()
	{
		// StaminaTimer calls this once a second. The setter's clamp stops growth at 3600.
		staminaTime ++;
	}

	public void SaveCurrentDateTime()
	{
		// Stores UTC ticks, which are 100-nanosecond units.
		lastPauseTime = System.DateTime.UtcNow.Ticks;
	}
	
	public void AddOfflineSecondsToStaminaTime()
	{
		if (lastPauseTime < 0) {
			Debug.Log("Maybe First Time Launch:" + lastPauseTime);
			return;
		}
		
		long currentTicks = System.DateTime.UtcNow.Ticks;
		long diffTicks = currentTicks - lastPauseTime;
		// Ticks convert to seconds through TimeSpan. A 30-minute pause adds 1800, raising
		// staminaTime from 1000 to 2800.
		System.TimeSpan timeSpan = new System.TimeSpan(diffTicks);
		double seconds = System.Math.Max(timeSpan.TotalSeconds, 0);
		// Capped at a full meter; a negative gap from a clock moved backwards counts as zero.
		int offlineSeconds = (int)((seconds > MaxStaminaTime) ? MaxStaminaTime : seconds);
		Debug.Log("offline seconds: " + offlineSeconds);
		staminaTime += offlineSeconds;
	}
	
	public bool UseStamina()
	{
		if (staminaTime < StaminaIntervalSeconds) {
			return false;
		}
		// Spending keeps partial progress: 1500 seconds becomes 780, which is still 1 point with
		// 60 seconds toward the next.
		staminaTime -= StaminaIntervalSeconds;
		return true;
	}
	
	public string StaminaTimerString()
	{
		// Shows the time until the next point as mm:ss. With 1500 seconds the remainder is 60,
		// leaving 660, shown as 11:00. A full 3600 shows 12:00.
		int stamina = staminaTime % StaminaIntervalSeconds;
		int timer = StaminaIntervalSeconds - stamina;

		int minutes = timer / 60;
		int seconds = timer % 60;

		return string.Format ("{0:D2}:{1:D2}", minutes, seconds);
	}
	
	public bool RecoverStaminaWithGem()
	{
		if (gem < 1) {
			return false;
		}
		// For one gem, the meter is set to 3600 whatever its current level.
		staminaTime = MaxStaminaTime;
		gem -= 1;
		return true;
	}
	
	public int LeftSecondsToFullStamina()
	{
		// With 1500 seconds this gives 2100. It is 0 when full, which makes StaminaTimer skip
		// scheduling a notification.
		return MaxStaminaTime - staminaTime;
	}
	#endregion

#region Gem
	public bool ConvertGemToGold(GoldTreasure treasure)
	{
		// price is paid in gems and amount is paid out in gold. The gold setter caps the result at
		// MAX_GOLD.
		if (treasure.price > gem) {
			Debug.Log("Lack of Gem: " + treasure.price + " > " + gem);
			return false;
		}
		gem -= treasure.price;
		gold += treasure.amount;
		return true;
	}

	public bool RemoveGems(GemPurchasableItem item)
	{
		// Only positive amounts are accepted, so a negative amount cannot raise gems through the
		// subtraction.
		if (item.Amount <= 0) {
			Debug.Log("Invalid Item: " + item.Amount);
			return false;
		}
		gem -= item.Amount;
		return true;
	}
#endregion

#region IAP

	public bool AddGems(GemPurchasableItem item)
	{
		if (item.Amount <= 0) {
			Debug.Log("Invalid Item: " + item.Amount);
			return false;
		}
		gem += item.Amount;
		return true;
	}
	
	public void AddGemsFromTapjoy(int points)
	{
		// Goes through the gem setter, which caps the total at 999999.
		gem += points;
	}
	
	
#endregion

#region Test
	public void SetTestData(GameManager.TestData data)
	{
		// reset
		DataManager.Instance().DeleteFile();
		
		// data.level is 1-based: level 1 reads Levels[0] and sets exp to that entry's threshold.
		HeroLevel heroLevel = HeroLevel.Levels[data.level-1];
		exp = heroLevel.exp;
		
		gold = data.gold;
		gem = data.gem;
		
		// An unknown weapon or shield id leaves the current equipment in place.
		Weapon weapon = Weapon.FindById(data.weapon);
		if (weapon != null) {
			this.weapon = weapon;
		}
		Shield shield = Shield.FindById(data.shield);
		if (shield != null) {
			this.shield = shield;
		}
		
		string[] items = new string[]{"medical_herb", "elven_potion", "spirit_water", "goddess_charm"};
		foreach (string i in items) {
			if (!HasItem(i)) {
				Item item = Item.FromId(i);
				// Every listed item not yet owned is bought. If gold is short, the price is added
				// first, so that purchase leaves gold unchanged.
				if (gold < item.price) {
					gold += item.price;
				}
				ToggleItem(item);
			}
		}
	}
	
#endregion
}
