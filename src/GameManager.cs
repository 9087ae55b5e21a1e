/*
 * Runs one quest scene as a singleton. Awake takes the dungeon from a QuestParameter object, or
 * from editor test data, or from the first dungeon, and Start awaits the game view's run through
 * that dungeon before reporting a clear. StartBattle waits for each monster to die. Panel touches,
 * monster attacks, items and spirits deal damage or heal through the hero and monster objects, and
 * they update the GUI controllers. Gold and points build up here and are handed to a QuestResult
 * object when returning to town.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake and cleared when that same instance is destroyed; any later copy
    /// destroys itself.
    /// </summary>
    private static GameManager instance = null;

    public static readonly float SpiritTime = 30.0f;
    public static readonly float SpiritTwincleTime = 5.0f;
    /// <summary>
    /// Each experience point of a defeated monster becomes 1000 points, so a monster with exp 3
    /// adds 3000.
    /// </summary>
    public static readonly int PointPerExp = 1000;

    public Hero hero;
    public QuestGameViewController gameViewController;
    public QuestGUIGameViewController guiGameViewController;
    public QuestGUIBottomViewController guiBottomViewController;
    public QuestGUIPauseViewController guiPauseViewController;
    public QuestGameOverViewController gameOverViewController;
    public TutorialManager tutorialManager;
    public GameObject questResultPrefab;

    /// <summary>
    /// Raised on every assignment to currentMonster, including the null assigned at the end of a
    /// battle.
    /// </summary>
    public event System.Action DidMonsterChange;

    private Dungeon dungeon;

    [System.Serializable]
    public class TestData {
        public int gold = 0;
        public int gem = 0;
        public int level = 1;
        public string weapon = "none";
        public string shield = "none";
        public string dungeon = "Introduction";    
    }
    public TestData[] testData;
    /// <summary>
    /// A negative value turns the editor test data off. A value of 0 or more must be a valid index
    /// into testData.
    /// </summary>
    public int testDataIndex = -1;

    private Monster currentMonster {
        get {
            return _currentMonster;
        }

        // The value is stored before listeners are notified, so a handler that calls
        // IsMonsterAlive sees the new monster.
        set {
            _currentMonster = value;
            if (DidMonsterChange != null) {
                DidMonsterChange();
            }
        }
    }

    public bool IsMonsterAlive() {
        return (currentMonster != null) && currentMonster.IsAlive();
    }
    
    private bool inGameOver;

    private Monster _currentMonster;
    private long _gold;

    public long gold {
        get {
            return _gold;
        }
        // Every assignment also pushes the value to the game view text, which keeps the display in
        // step with the total.
        set {
            _gold = value;
            guiGameViewController.UpdateGoldText(value);
        }
    }
    
    private int _point;
    public int point {
        get {
            return _point;
        }
        set {
            _point = value;
            guiGameViewController.UpdatePointText(value);
        }
    }
    
    private bool IsHeroAlive() {
        return hero.IsAlive();
    }
    
    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Debug.LogError("Already Exists!");
            Destroy(gameObject);
            return;
        }
        
        // Time.timeScale is global and PauseGame sets it to 0, so it is set back to 1 for a new
        // quest.
        Time.timeScale = 1;
        inGameOver = false;
        Debug.Log("Tutorial:" + GameData.Instance.tutorialStep);

        // Test data is applied only in an editor debug session with a non-negative index.
        if (Application.isEditor && Debug.isDebugBuild && testDataIndex >= 0) {
            GameData.Instance.SetTestData(testData[testDataIndex]);
        }
        
        // An existing QuestParameter supplies the dungeon and is then destroyed. Outside the
        // editor, a missing one logs an error and returns before point, gold and the hero listener
        // are set up. Inside the editor, the test dungeon id is used, falling back to the first
        // dungeon.
        QuestParameter questParameter = FindObjectOfType(typeof(QuestParameter)) as QuestParameter;
        if (questParameter == null) {
            if (!Application.isEditor) {
                Debug.LogError("Parameter Not Found");
                return;
            } else {
                if (Debug.isDebugBuild && testDataIndex >= 0) {
                    //this is for debugging purposes only
                    dungeon = Dungeon.DungeonById(testData[testDataIndex].dungeon);
                    if (dungeon == null) {
                        Debug.LogError("Dungeon Not Found:" + testData[testDataIndex].dungeon);
                        dungeon = Dungeon.Dungeons[0];
                    }
                    
                } else {
                    dungeon = Dungeon.Dungeons[0];
                }
            }
        } else {
            dungeon = questParameter.dungeon;
            Destroy(questParameter.gameObject);
        }
        Debug.Log(dungeon.name);

        // Assigning through the properties also resets the GUI text to zero.
        point = 0;
        gold = 0;

        hero.DidHpChange += DidHeroHpChange;
    }

    void OnDestroy() {        
        if (instance == this) {
            instance = null;
        }
        
        // Removes the handler added at the end of Awake.
        hero.DidHpChange -= DidHeroHpChange;
    }

    public static GameManager Instance() {
        return instance;
    }

    void OnApplicationPause(bool paused) {
        // Losing focus opens the pause menu only while the game-over sequence is not running.
        if (paused && !inGameOver) {
            PauseGame();
        }
    }

    /// <summary>
    /// Tips and hero status animate in parallel while the whole dungeon run is awaited. Reaching
    /// the end counts as a clear, so BackToTown is called with true.
    /// </summary>
    IEnumerator Start() {
        StartCoroutine(guiBottomViewController.ToggleTips(true));
        StartCoroutine(guiGameViewController.UpdateHeroStatus(hero, false));

        yield return StartCoroutine(gameViewController.MoveToBattle(dungeon));

        BackToTown(true);
    }

    public IEnumerator PlayEncounterParticle() {
        yield return StartCoroutine(gameViewController.encounterParticles.Play());
    }

    public IEnumerator PlayDestroyParticle() {
        yield return StartCoroutine(gameViewController.destroyParticles.Play());
    }

    public IEnumerator ToggleTips(bool toShow) {
        yield return StartCoroutine(guiBottomViewController.ToggleTips(toShow));
    }

    public IEnumerator DisplayMessage(string message, float offsetY) {
        yield return StartCoroutine(guiBottomViewController.DisplayMessage(message, offsetY));
    }

    public void ToggleMonsterAttackGauge(bool start) {
        if (start) {
            gameViewController.StartMonsterAttackGauge();
        } else {
            gameViewController.PauseMonsterAttackGauge();
        }
    }

    /// <summary>
    /// An index of 0 marks the first battle, which is the only one where tutorial highlights can
    /// run. The steps are lines, panels, optional tutorial, gauge start and optional magic
    /// rotation, and then the method waits for the monster to die.
    /// </summary>
    public IEnumerator StartBattle(Monster monster, int index) {
        currentMonster = monster;
        yield return StartCoroutine(guiBottomViewController.DisplayCharacterLines(monster, true));
        yield return StartCoroutine(guiBottomViewController.DisplayPannels());
        if (index == 0) {
            if (tutorialManager.IsFirstQuest()) {
                yield return StartCoroutine(tutorialManager.HighlightPanelsAndAttackGauge());
            } else if (tutorialManager.IsSecondQuest()) {
                yield return StartCoroutine(tutorialManager.HighlightItemAndSpirit());
            }
        }
        gameViewController.StartMonsterAttackGauge();
        if (currentMonster.useMagic) {
            StartCoroutine(AudioManager.PlayClip("panelMagic", false));
            yield return StartCoroutine(guiBottomViewController.RotatePannels());
        }

        // Checks once per frame. Damage from panels, spirits or confusion ends the loop once the
        // monster reports it is no longer alive.
        while (currentMonster.IsAlive()) {
            yield return null;
        }

        guiBottomViewController.HideAllPanels();
        
        GameData.Instance.AddDefeatedMonster(monster);

        AudioManager.PauseBGM();
        yield return StartCoroutine(guiBottomViewController.DisplayCharacterLines(monster, false));
        yield return StartCoroutine(gameViewController.VanishMonster());
        guiBottomViewController.UpdateEnemyAttackBar(0.0f);
        AudioManager.StopLoopableClip(dungeon.BGMForMonster(monster));

        StartCoroutine(AudioManager.PlayClip("battleWin", true));
        gameViewController.ToggleGoldCoins(true);
        yield return StartCoroutine(guiGameViewController.DisplayDroppedPointAndGold(currentMonster));
        gameViewController.ToggleGoldCoins(false);

        // Rewards are read before currentMonster is cleared. For example, exp 2 and gold 50 add
        // 2000 points and 50 gold. Clearing it then raises DidMonsterChange with null.
        point += currentMonster.exp * PointPerExp;
        gold += currentMonster.gold;
        currentMonster = null;
    }

    /// <summary>
    /// Called when the player finishes a set of panels. The hero's damage is applied to the
    /// monster, and the next panels are shown only if the monster survives.
    /// </summary>
    public void DidTouchPannelsFinish() {
        if (!IsHeroAlive()) {
            Debug.Log("Hero is dead");
            return;
        }
        
        var damage = hero.AttackToMonster(currentMonster);
        gameViewController.monsterAnchor.TakeDamage(damage);
        DisplayMonsterDamage(damage);
        
        if (IsMonsterAlive()) {
            StartCoroutine(WaitToDisplayNextPannels());
        }
    }

    /// <summary>
    /// Waits until every panel is hidden before showing the next set, so the old and new panels do
    /// not overlap.
    /// </summary>
    private IEnumerator WaitToDisplayNextPannels() {
        while (!guiBottomViewController.IsAllPanelsHidden()) {
            yield return null;
        }

        yield return StartCoroutine(guiBottomViewController.DisplayPannels());
    }

    public void AttackFromMonster(Monster monster) {
        if (!IsHeroAlive()) {
            return;
        }
        gameViewController.AnimateMonsterAttack();
        var damage = hero.AttackFromMonster(monster);
        DisplayPlayerDamage(damage);
        // A negative damage value means a miss, which BaseValueView shows as the miss text.
        if (damage < 0) {
            StartCoroutine(AudioManager.PlayClip("attackMiss", false));
        }
    }

    public IEnumerator AttackFromMonsterInConfusion(Monster monster) {
        // The alive check is repeated after the confusion animation because the monster can die
        // while it plays. With probability confusionRate, the monster hits itself using its own
        // attack against its own defense; otherwise it attacks the hero normally.
        if (!IsMonsterAlive()) {
            yield break;
        }
        yield return StartCoroutine(guiGameViewController.AnimateConfusion());
        if (!IsMonsterAlive()) {
            yield break;
        }
        if (Random.value < monster.confusionRate) {
            StartCoroutine(AudioManager.PlayClip("attack", false));
            var damage = Hero.CalculateDamage(monster.attack, monster.defense);
            gameViewController.monsterAnchor.TakeDamage(damage);
            DisplayMonsterDamage(damage);
        } else {
            AttackFromMonster(monster);
        }
    }

    private void DidHeroHpChange(bool isDamage) {
        StartCoroutine(guiGameViewController.UpdateHeroStatus(hero, isDamage));
    }

    public void UpdateEnemyAttackBar(float value) {
        guiBottomViewController.UpdateEnemyAttackBar(value);
    }

    public void FailedToTouchNumber() {
        if (!IsMonsterAlive()) {
            return;
        }
        // A failed touch adds 20 to the monster's attack gauge.
        gameViewController.IncreaseMonsterAttackGauge(20.0f);
    }

    public void DisplayPlayerDamage(int value) {
        guiGameViewController.DisplayPlayerDamage(value);
    }
    
    public void DisplayMonsterDamage(int value) {
        guiGameViewController.DisplayMonsterDamage(value);
    }

    public IEnumerator GameOver() {
        // If the hero holds a goddess charm and it is consumed, the hero is healed by max hp and
        // the game over is cancelled.
        if (GameData.Instance.HasItem("goddess_charm") && GameData.Instance.UseItem("goddess_charm")) {
            HealPlayer(hero.maxHp);
            yield break;
        }
        
        // Set before the game-over view so that OnApplicationPause no longer opens the pause menu.
        inGameOver = true;
        AudioManager.PauseBGM();
        yield return StartCoroutine(gameOverViewController.Display());

        BackToTown(false);
    }

    public void QuitQuest() {
        BackToTown(false);
    }
    
    /// <summary>
    /// Only a cleared quest records the dungeon, and AddClearedDungeon's result marks a first
    /// clear. The result object is created before the main scene loads and carries the points, gold
    /// and dungeon id.
    /// </summary>
    private void BackToTown(bool gameClear) {
        bool isFirstClear = false;
        if (gameClear) {
            isFirstClear = GameData.Instance.AddClearedDungeon(dungeon);
        }
                
        var loader = Object.Instantiate(questResultPrefab) as GameObject;
        var questResult = loader.GetComponent<QuestResult>();
        questResult.isClear = gameClear;
        questResult.point = point;
        questResult.gold = gold;
        questResult.dungeonId = dungeon.id;
        questResult.isFirstClear = isFirstClear;
        
        LoadSceneManager.LoadMainScene();
    }

    public void PauseGame() {
        // A time scale of 0 freezes time-based updates. ResumeGame undoes the same three steps.
        Time.timeScale = 0;
        guiPauseViewController.gameObject.SetActive(true);
        AudioManager.PauseBGM();
    }

    public void ResumeGame() {
        guiPauseViewController.gameObject.SetActive(false);
        Time.timeScale = 1;
        AudioManager.PlayBGM();
    }

    public void UseItem(Item item) {
        if (!IsHeroAlive()) {
            Debug.LogWarning("Can't use item because hero is dead");
            return;
        }
        // The item is consumed before its effect, and nothing happens if consuming fails. Integer
        // Random.Range excludes its maximum, so the herb heals 23 to 42 and the potion heals 57 to
        // 76.
        if (!GameData.Instance.UseItem(item.id)) {
            return;
        }

        switch (item.id) {
            case "medical_herb":
                HealPlayer(Random.Range(23, 43));
                break;
            case "elven_potion":
                HealPlayer(Random.Range(57, 77));
                break;
            case "spirit_water":
                HealPlayer(hero.maxHp);
                break;
            default:
                Debug.Log("Unknown Item: " + item.id);
                break;
        }
    }
    
    private void HealPlayer(int v) {
        hero.Heal(v);
        guiGameViewController.DisplayPlayerHeal(v);
    }

    public IEnumerator UseSpirit(Spirit spirit, SpiritButton button) {
        Debug.Log(spirit.id);

        if (!IsMonsterAlive()) {
            Debug.LogError("currentMonster Not Alive");
            yield break;
        }

        if (!IsHeroAlive()) {
            Debug.LogWarning("Can't use spirit because hero is dead");
            yield break;
        }

        // The spirit level is the number of that spirit held, and it scales every effect below.
        int spiritLevel = GameData.Instance.CountSpirit(spirit);

        switch (spirit.id) {
            case "Shief":
                // Steals between 10% and level times 20% of the stealable gold. With 100 gold at
                // level 2, min is 10 and max is 40, and max + 1 makes 40 reachable.
                int min = (int)Mathf.Floor(currentMonster.stealableGold * 0.1f);
                float ability = spiritLevel * 0.2f;
                int max = (int)Mathf.Floor(currentMonster.stealableGold * ability);
                int gotGold = Random.Range(min, max + 1);
                StartCoroutine(guiGameViewController.DisplayGold(gotGold));
                currentMonster.stealableGold -= gotGold;
                gold += gotGold;
                break;
            case "Attack_Up":
                {
                    // Buffs and debuffs change the stat by 20% per level for SpiritTime seconds.
                    // For example, attack 50 at level 2 gives floor(50 × 0.4) = 20.
                    var value = (int)Mathf.Floor(hero.attack * 0.2f * spiritLevel);
                    StartCoroutine(hero.AddTemporaryAttack(value, SpiritTime));
                }
                break;
            case "Defense_Up":
                {
                    var value = (int)Mathf.Floor(hero.defense * 0.2f * spiritLevel);
                    StartCoroutine(hero.AddTemporaryDefense(value, SpiritTime));
                }
                break;
            case "Attack_Down":
                {
                    var value = -(int)Mathf.Floor(currentMonster.attack * 0.2f * spiritLevel);
                    StartCoroutine(currentMonster.AddTemporaryAttack(value, SpiritTime));
                }
                break;
            case "Defense_Down":
                {
                    var value = -(int)Mathf.Floor(currentMonster.defense * 0.2f * spiritLevel);
                    StartCoroutine(currentMonster.AddTemporaryDefense(value, SpiritTime));
                }
                break;
            case "Shadow":
                StartCoroutine(hero.AddEvadeRateTemporarily(spiritLevel * 0.1f, SpiritTime));
                break;
            case "Light":
                // Success chance is 75 plus 5 per level, in percent. Level 2 gives 85, and a roll
                // from 0 to 99 below 85 succeeds.
                var rate = 5 * spiritLevel + 75;
                var success = Random.Range(0, 100) < rate;
                if (success) {
                    yield return StartCoroutine(guiBottomViewController.ResetPannelsRotation());
                } else {
                    StartCoroutine(AudioManager.PlayClip("panelHealFailed", false));
                }
                break;
            case "Confusion":
                StartCoroutine(currentMonster.AddConfusionRateTemporarily(spiritLevel * 0.1f, SpiritTime));
                break;
            case "Time":
                // Slows the monster by 15% plus 7% per level, so level 1 reduces attack speed by
                // 22%.
                var slowdownRate = 0.07f * spiritLevel + 0.15f;
                var addAttackSpeed = -currentMonster.attackSpeed * slowdownRate;
                StartCoroutine(currentMonster.AddAttackSpeedTemporarily(addAttackSpeed, SpiritTime));
                break;
        }

        // Any spirit that can deal damage does so after its effect above.
        if (spirit.CanGiveDamage()) {
            var isCritical = false;
            var damage = spirit.CalculateDamage(currentMonster, ref isCritical);
            StartCoroutine(AudioManager.PlayClip(isCritical ? "attackCritical" : "attack", false));
            gameViewController.monsterAnchor.TakeDamage(damage);
            DisplayMonsterDamage(damage);
        }
    }

    public IEnumerator DisplayBattleNumber(Monster monster, Dungeon dungeon) {
        // Numbering starts at 1. IndexOf returns -1 for a monster not in the list, which gives
        // number 0.
        int number = System.Array.IndexOf(dungeon.monsters, monster) + 1;
        yield return StartCoroutine(guiGameViewController.DisplayBattleNumber(number, dungeon.monsters.Length));
    }

    public IEnumerator DisplayBossText() {
        yield return StartCoroutine(guiGameViewController.DisplayBossText());
    }
}
