/*
 * Plays the quest, result and ending scenes by sending text commands to Play, which returns what
 * the screen shows, and checks both that text and the live game state after each step. Helpers
 * find a number panel by the number it shows, tap panels in ascending order, make the monster
 * attack with deliberately wrong taps, and read character lines to their end. PlayQuest chains
 * these in a loop until the quest scene is no longer loaded. Each test begins with EnterQuest or
 * Player, some after writing saved values through DataManager first, and reaches the current game
 * through GameManager.Instance().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The quest and ending scenes played through the console player as a user would.</summary>
public class QuestTests : GameTest
{
	/// <summary>
	/// Calls GameManager.Instance() on every access instead of keeping a reference, so helpers and
	/// step callbacks use whatever instance it returns at that moment.
	/// </summary>
	static GameManager Game { get { return GameManager.Instance(); } }

	/// <summary>
	/// Single throws when no live panel, or more than one, shows the number, so a test fails at the
	/// tap itself if the board is incomplete or has duplicates.
	/// </summary>
	static NumberPanel Panel(int number)
	{
		return Kit.Live<NumberPanel>().Single(panel => panel.Number() == number);
	}

	/// <summary>
	/// True only when exactly nine panels are displayed, the full board for numbers 1 to 9; eight
	/// or ten both give false, and callers wait on this before tapping.
	/// </summary>
	static bool PanelsShown()
	{
		return Kit.Live<NumberPanel>().Count(panel => panel.IsDisplayed()) == 9;
	}

	/// <summary>Taps the panels numbered first to last, in that order, reading each one's number as shown.</summary>
	string TapPanels(int first = 1, int last = 9)
	{
		var shown = "";
		// The panel is looked up again for each number, and each tap's output is appended in tap
		// order. With the defaults this is nine taps, 1 to 9; a first greater than last taps
		// nothing and returns an empty string.
		for (int number = first; number <= last; number++) shown += Play("tap " + Panel(number).name);
		return shown;
	}

	/// <summary>
	/// Level 99 with the infinity weapon and shield, used by the tests that must play battles
	/// through to a win.
	/// </summary>
	static readonly GameManager.TestData Strong = new GameManager.TestData { level = 99, weapon = "infinity", shield = "infinity" };

	/// <summary>
	/// Plays on as a user would until the quest is left: reads each of the lines to its end and
	/// taps it away, and taps the panels in order once all are shown; returns every screen shown.
	/// </summary>
	string PlayQuest(Action<GameManager> everyStep = null)
	{
		var shown = new StringBuilder();
		// The 9000-step cap ends a quest that never finishes instead of hanging the test; the loop
		// also stops at the first check after IsQuestSceneLoaded turns false.
		for (int i = 0; i < 9000 && LoadSceneManager.IsQuestSceneLoaded(); i++) {
			shown.Append(Play("show"));
			// The callback runs after this step's screen is captured and before any tap, so it
			// sees the same state that show reported.
			if (everyStep != null) everyStep(Game);
			// The arrow appears once lines are told to their end, so a tap now moves them on;
			// lines are handled before panels in each step.
			if (Game.guiBottomViewController.characterLines.arrowTextMesh.gameObject.activeInHierarchy) Play("tap characterLines");
			// A moment's look first: a magic monster turns the panels as they come. Nothing takes a tap at game over.
			else if (PanelsShown() && !Game.gameOverViewController.backgroundSprite.gameObject.activeSelf) shown.Append(Play("wait 0.5") + TapPanels());
			else Play("wait 0.1");
		}
		return shown.ToString();
	}

	/// <summary>Taps panel 9 while 1 is next (a wrong tap, which fills the monster's gauge) until the monster attacks.</summary>
	void LetTheMonsterAttack()
	{
		// The hero's hp is captured in the loop header and compared after each tap of panel 9. The
		// loop ends at the first change, a heal as well as a hit, or after 20 taps if the gauge
		// never fills.
		WaitFor(PanelsShown, 10);
		for (int hp = Game.hero.hp, i = 0; Game.hero.hp == hp && i < 20; i++) Play("tap " + Panel(9).name);
	}

	/// <summary>Waits for the lines on screen to be told to their end, then taps them away.</summary>
	void ReadLines()
	{
		// Waits up to 10 for any CharacterLines to show its arrow, then taps and waits 0.5 so the
		// next lines or scene can begin.
		WaitFor(() => Kit.Live<CharacterLines>().Any(lines => lines.arrowTextMesh.gameObject.activeInHierarchy), 10);
		Play("tap characterLines\nwait 0.5");
	}

	[Fact]
	public void OrderedTapsAttackAndScoreCombosAWrongTapFillsTheGaugeAndADefeatDropsPointsAndGold()
	{
		EnterQuest();
		var camera = Game.gameViewController.gameCamera.transform;
		var bottom = Game.guiBottomViewController;
		// The camera's z is read here and compared later: it grows while the hero walks and stays
		// put during a battle.
		float z = camera.position.z;
		var shown = Play("wait 1\nshow");
		// No spirits are saved in this quest, so no spirit button is offered.
		Assert.DoesNotContain("spiritButtons", shown);
		Assert.True(camera.position.z > z);
		// The tips panel is at full height one second in and shrunk to zero by 3.7 seconds (1 +
		// 2.7), when the battle number shows.
		Assert.Equal(1f, bottom.tips.transform.localScale.y, 3);
		Assert.Contains("tips/tipTextMesh: " + bottom.tipTextMesh.text, shown);
		Assert.Contains("battleNumberTextMesh: Battle 1/10", Play("wait 2.7\nshow"));
		Assert.Equal(0f, bottom.tips.transform.localScale.y, 3);

		WaitFor(PanelsShown, 5);
		var monster = Game.gameViewController.currentMonster;
		// Assert.Same checks for the dungeon's own first monster object, not just an equal one.
		Assert.Same(Dungeon.Dungeons[0].monsters[0], monster);
		Assert.True(Game.gameViewController.monsterAnchor.sprite.gameObject.activeSelf);
		z = camera.position.z;
		// The gauge width is read just before the wrong tap, so the growth measured afterwards
		// comes from that tap.
		float gauge = bottom.emenyAttackBar.dimensions.x;
		shown = Play("tap " + Panel(2).name + "\nshow");
		Assert.Contains("nextNumberTextMesh: Next: 1", shown);
		Assert.DoesNotContain("Combo", shown);
		// Tapping 2 while 1 is next is wrong: next stays 1, there is no combo, and the gauge grows
		// by 632 × 0.2 = 126.4, with up to 3 of slack.
		Assert.InRange(bottom.emenyAttackBar.dimensions.x - gauge, 632 * 0.2f, 632 * 0.2f + 3);
		TapPanels(1, 2);
		shown = Play("show");
		Assert.Contains("nextNumberTextMesh: Next: 3", shown);
		Assert.Contains("comboTextMesh: Combo: 2", shown);
		// Taps 1 and 2 give combo 2 and 3 points, matching each tap scoring its combo count: 1 + 2
		// = 3.
		Assert.Contains("pointTextMesh: 3", shown);
		Play("tap " + Panel(4).name);
		// Tapping 4 while 3 is next breaks the combo, which hides its text.
		Assert.False(bottom.comboTextMesh.gameObject.activeSelf);
		TapPanels(3, 9);
		shown = Play("show");
		Assert.Contains("comboTextMesh: Combo: 7", shown);
		// Seven correct taps, 3 to 9, build the combo from zero to 7 and add 1 + 2 + … + 7 = 28 to
		// the 3 already scored.
		Assert.Contains("pointTextMesh: " + (3 + 28), shown);
		Assert.Contains("damageViewMonster/valueTextMesh: " + (monster.maxHp - monster.hp), shown);
		Assert.True(monster.hp < monster.maxHp);
		// The camera has not moved during the battle taps.
		Assert.Equal(z, camera.position.z);

		WaitFor(() => Game.hero.hp < Game.hero.maxHp, 10);
		// The hp line reads hp over max; 31 is the max for the default hero in this quest.
		Assert.Contains("hpValueTextMesh: " + Game.hero.hp + " / 31", Play("show"));

		// Full boards are tapped until the monster is no longer alive, waiting for each new board
		// to be shown.
		while (monster.IsAlive()) {
			WaitFor(PanelsShown, 5);
			TapPanels();
		}
		WaitFor(() => Game.guiGameViewController.droppedGoldTextMesh.gameObject.activeSelf, 5);
		shown = Play("show");
		Assert.Contains("droppedPointTextMesh: +5000", shown);
		Assert.Contains("droppedGoldTextMesh: +15", shown);
		// Points are read after the drop is shown but before gold arrives, so the check shows the
		// 5000 points are added after the drop appears; gold reaching 15 means the quest began
		// with none.
		int point = Game.point;
		WaitFor(() => Game.gold == 15, 5);
		Assert.Equal(point + 5000, Game.point);
		Play("wait 0.5");
		// Once the battle is won, walking resumes and the camera's z grows again.
		Assert.True(camera.position.z > z);
	}

	[Fact]
	public void TheLastMonsterIsABossAndItsDefeatClearsTheDungeonAndGoesBackToTown()
	{
		EnterQuest(Strong);
		var boss = Dungeon.Dungeons[0].monsters.Last();
		int point = 0;
		float turned = 0;
		// The callback keeps the last score seen while the quest was loaded, and the largest panel
		// rotation seen while the boss is the current monster.
		var shown = PlayQuest(game => {
			point = game.point;
			if (game.gameViewController.currentMonster == boss) turned = Math.Max(turned, game.guiBottomViewController.pannelsAnchor.transform.localEulerAngles.z);
		});
		// Every battle from 1 to 10 must have appeared in the captured screens.
		for (int battle = 1; battle <= 10; battle++) Assert.Contains("battleNumberTextMesh: Battle " + battle + "/10", shown);
		Assert.Contains("bossTextMesh: BOSS", shown);
		// The show output joins multi-line text with " / ", so the boss's linesBefore is converted
		// the same way before matching.
		Assert.Contains("characterLines/textMesh: " + boss.name + ": " + boss.linesBefore.Replace("\n", " / "), shown);
		Assert.True(turned >= 89, "the boss's magic turns the panels");
		// Drops are the monster's exp × 1000 in points and its gold as it stands.
		Assert.Contains("droppedPointTextMesh: +" + boss.exp * 1000, shown);
		Assert.Contains("droppedGoldTextMesh: +" + boss.gold, shown);

		shown = Play("wait 2\nshow");
		Assert.Contains("scene 02_Main", shown);
		Assert.True(GameData.Instance.IsDungeonCleared(Dungeon.Dungeons[0]));
		// The saved best score is above the last score seen inside the quest, so points added at
		// the end of the quest still count.
		Assert.True(GameData.Instance.bestScore > point);
		Assert.Contains("questResultViewController/pointTextMesh: " + GameData.Instance.bestScore, shown);
	}

	[Fact]
	public void HerbPotionAndWaterHealAndAreUsedUpAndTheCharmRevivesAtGameOver()
	{
		EnterQuest(new GameManager.TestData { level = 1 });
		var buttons = Game.guiGameViewController.itemButtons;
		var shown = Play("wait 1\nshow");
		// Level 1 test data carries three usable items; the fourth button exists but is not
		// offered as a tap target, and all four start at alpha 0.7.
		for (int i = 0; i < 3; i++) Assert.Contains("tap guiGameViewController/itemButtons[" + i + "]", shown);
		Assert.DoesNotContain("itemButtons[3]", shown);
		Assert.All(buttons, button => Assert.Equal(0.7f, button.iconSprite.color.a));

		var hero = Game.hero;
		// Item ids listed in button order, checked as used up one by one.
		string[] ids = { "medical_herb", "elven_potion", "spirit_water" };
		for (int i = 0; i < 3; i++) {
			// A monster attack first brings hp below max, so each heal has room to show.
			LetTheMonsterAttack();
			int hp = hero.hp;
			shown = Play("tap itemButtons[" + i + "]\nwait 0.3\nshow");
			// The heal is the second space-separated word of the heal view line, since the path
			// before it has no spaces: "…/valueTextMesh: 12" gives 12.
			int heal = int.Parse(shown.Split('\n').Single(line => line.StartsWith("guiGameViewController/helaViewPlayer/valueTextMesh: ")).Split(' ')[1]);
			// Healing is capped at max: with hp 20, heal 15 and max 31, the hero ends at 31.
			Assert.Equal(Math.Min(hp + heal, hero.maxHp), hero.hp);
			Assert.Contains("hpValueTextMesh: " + hero.hp + " / " + hero.maxHp, shown);
			// A used item is no longer tappable or owned, its icon dims to 0.2 and its border
			// turns gray.
			Assert.DoesNotContain("tap guiGameViewController/itemButtons[" + i + "]", shown);
			Assert.False(GameData.Instance.HasItem(ids[i]));
			Assert.Equal(0.2f, buttons[i].iconSprite.color.a);
			Assert.Equal(Color.gray, buttons[i].borderSprite.color);
		}

		while (GameData.Instance.HasItem("goddess_charm")) LetTheMonsterAttack();
		// The charm is spent when an attack would end the quest: the hero is back to full hp, the
		// charm button dims, and no game over screen appears.
		Play("wait 0.1");
		Assert.Equal(hero.maxHp, hero.hp);
		Assert.Equal(0.2f, buttons[3].iconSprite.color.a);
		Assert.False(Game.gameOverViewController.backgroundSprite.gameObject.activeSelf);
	}

	[Fact]
	public void FullSpiritsStrikeWellOrBadlyByTheMonsterRaiseAttackWithABlinkingAccessoryAndEmptyTheirGauge()
	{
		// A saved game at level 30 with one of each of these spirits in the three slots. The Expert
		// dungeon's first monster takes Fire badly, (3 + 1) x 10 +-30% halved, and Ice well,
		// ((3 + 1) x 8 + 5) +-20% doubled.
		string[] ids = { Spirit.AttackUpId, Spirit.FireId, Spirit.IceId };
		// Saved before EnterQuest so the quest starts from them: exp for level 30 (index 29), one
		// of each spirit, all three slots open and filled in order.
		var save = DataManager.Instance();
		save.Save(HeroLevel.Levels[29].exp, "eXP");
		save.SaveDictionary(ids.ToDictionary(id => id, id => 1), "spirits");
		save.SaveList(new List<bool> { true, true, true }, "spiritBlocks");
		save.SaveList(ids.ToList(), "spiritsInBlock");
		EnterQuest(dungeon: 1);
		WaitFor(PanelsShown, 10);
		var monster = Game.gameViewController.currentMonster;
		// Confirms the matchups that the damage ranges below depend on.
		Assert.True(monster.IsBadEffectiveSpirit(Spirit.FindById(Spirit.FireId)) && monster.IsGoodEffectiveSpirit(Spirit.FindById(Spirit.IceId)));
		var buttons = Game.guiGameViewController.spiritButtons;
		var shown = Play("show");
		for (int i = 0; i < 3; i++) Assert.Contains("tap guiGameViewController/spiritButtons[" + i + "]", shown);
		// All gauges are full at the start, so no button has an overlay.
		Assert.All(buttons, button => Assert.False(button.overlay.gameObject.activeSelf));

		int attack = Game.hero.attack;
		var accessory = buttons[0].accessorySprite.gameObject;
		shown = Play("tap spiritButtons[0]\nwait 0.6\nshow");
		Assert.DoesNotContain("tap guiGameViewController/spiritButtons[0]", shown);
		Assert.True(buttons[0].overlay.gameObject.activeSelf);
		Assert.Equal(0f, buttons[0].overlay.progress);
		// Attack-up adds a fifth with integer division: 47 becomes 47 + 9 = 56. Its gauge empties
		// (progress 0) and the accessory appears.
		Assert.Equal(attack + attack / 5, Game.hero.attack);
		Assert.True(accessory.activeSelf);

		shown = Play("tap spiritButtons[1]\nwait 0.6\nshow");
		// Fire: 40 ±30% is 28 to 52, halved to 14 to 26.
		Assert.InRange(monster.maxHp - monster.hp, 14, 26);
		Assert.Contains("damageViewMonster/valueTextMesh: " + (monster.maxHp - monster.hp), shown);
		// hp is read before the Ice tap, so only Ice's damage is measured next.
		int hp = monster.hp;
		Play("tap spiritButtons[2]\nwait 0.6");
		Assert.Contains(Kit.Live<AudioSource>(), source => source.clip.name == "attackCritical");
		// A good match plays the critical sound; Ice is checked against 58 to 88, about twice 37
		// ±20% (29.6 to 44.4).
		Assert.InRange(hp - monster.hp, 58, 88);

		Play("wait 23");
		// 24.8 after the attack-up tap (three waits of 0.6 plus 23) the accessory is still on.
		Assert.True(accessory.activeSelf);
		// Eight samples 0.3 apart; a blinking accessory gives both values, a steady one only one.
		var blinks = Enumerable.Range(0, 8).Select(i => { Play("wait 0.3"); return accessory.activeSelf; }).ToList();
		Assert.Contains(true, blinks);
		Assert.Contains(false, blinks);
		Play("wait 4");
		// By 31.2 after the tap the raise is over: the accessory is hidden and attack is back
		// where it started.
		Assert.False(accessory.activeSelf);
		Assert.Equal(attack, Game.hero.attack);

		// A raise past a clamp is taken back only as far as it went.
		float speed = monster.attackSpeed;
		// Both raises run as coroutines on the GameManager for 1, started directly rather than
		// through a button.
		Game.StartCoroutine(Game.hero.AddTemporaryAttack(attack * 2, 1));
		Game.StartCoroutine(monster.AddAttackSpeedTemporarily(speed * 3, 1));
		Play("wait 1.1");
		Assert.Equal(attack, Game.hero.attack);
		Assert.Equal(speed, monster.attackSpeed);
	}

	[Fact]
	public void PauseHoldsTheQuestAndItsMusicResumeGoesOnLeavingTheAppPausesAndQuitGoesBackToTown()
	{
		EnterQuest();
		WaitFor(PanelsShown, 10);
		var camera = Game.gameViewController.gameCamera.transform;
		var bar = Game.guiBottomViewController.emenyAttackBar;
		// Single fails unless exactly one looping source is playing, which is the battle track
		// here.
		var track = Kit.Live<LoopableAudioSource>().Single(source => source.audioSource.isPlaying).audioSource;
		var shown = Play("tap pauseButton\nshow");
		foreach (var text in new[] { "guiPauseViewController/label: Pause", "resumeButton/label: Resume", "quitButton/label: Quit" }) Assert.Contains(text, shown);
		// The values are compared as one array, timeScale included, so any of them moving during
		// the 5-second wait fails the check.
		float z = camera.position.z, gauge = bar.dimensions.x, time = track.time;
		Play("wait 5");
		Assert.Equal(new[] { z, gauge, time, 0 }, new[] { camera.position.z, bar.dimensions.x, track.time, Time.timeScale });
		Assert.False(track.isPlaying);

		Play("tap resumeButton\nwait 1");
		Assert.False(Game.guiPauseViewController.gameObject.activeSelf);
		// After resume the gauge fills again and the track carries on from where it stopped.
		Assert.True(bar.dimensions.x > gauge);
		Assert.True(track.isPlaying && track.time > time);

		// An app pause and resume with no tap leaves the pause screen up, with the game still held
		// at timeScale 0.
		Assert.Contains("tap guiPauseViewController/resumeButton", Play("pause\nresume\nwait 1\nshow"));
		Assert.Equal(0, Time.timeScale);
		var result = Play("tap quitButton\nwait 2\nshow");
		Assert.Contains("scene 02_Main", result);
		// Quit restores timeScale 1 and returns to town without a clear; the result screen still
		// names the dungeon.
		Assert.Equal(1, Time.timeScale);
		Assert.False(GameData.Instance.IsDungeonCleared(Dungeon.Dungeons[0]));
		Assert.Contains("questResultViewController/dungeonTextMesh: " + Dungeon.Dungeons[0].name, result);
	}

	[Fact]
	public void AtGameOverTheScreenFadesWithItsSoundAndTheQuestGoesBackToTownWithoutAClear()
	{
		EnterQuest();
		while (Game.hero.hp > 0) LetTheMonsterAttack();
		var background = Game.gameOverViewController.backgroundSprite;
		// During the game over fade, an app pause opens no pause screen and time keeps running at
		// scale 1.
		var shown = Play("wait 1\npause\nshow");
		Assert.Contains("gameOverViewController/backgroundSprite/label: Game Over", shown);
		// Alpha between 0.1 and 0.9 one second in shows the fade is partway.
		Assert.InRange(background.color.a, 0.1f, 0.9f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Game.guiPauseViewController.gameObject.activeSelf);
		Play("resume");
		// Once the game over sound plays, the screen is almost fully dark.
		WaitFor(() => Kit.Live<AudioSource>().Any(source => source.clip.name == "gameOver" && source.isPlaying), 1);
		Assert.InRange(background.color.a, 0.9f, 1f);

		shown = Play("wait 2\nshow");
		Assert.Contains("scene 02_Main", shown);
		Assert.False(GameData.Instance.IsDungeonCleared(Dungeon.Dungeons[0]));
		Assert.Contains("questResultViewController/dungeonTextMesh: " + Dungeon.Dungeons[0].name, shown);
		// Nothing was cleared, so no message alert appears even after three more seconds.
		Assert.DoesNotContain("messageAlertViewController", Play("wait 3\nshow"));
	}

	[Fact]
	public void AResultIsAppliedAndSavedCountsUpBouncesANewRecordAndAlertsTheFirstClearThenTheLevelUp()
	{
		Player();
		Play("wait 1");
		// Step 99 is the value the tutorial test expects once the tutorial has ended.
		GameData.Instance.tutorialStep = 99;
		// 36500 points, 120 gold and a first clear, applied before the main scene loads.
		Result(36500, 120, true);
		LoadSceneManager.LoadMainScene();
		WaitFor(LoadSceneManager.IsMainSceneLoaded, 1);
		Assert.Contains("questResultViewController/pointTextMesh: 0", Play("wait 0.1\nshow"));
		var view = Kit.Live<QuestResultViewController>().Single();
		// The point count starts at 0 and climbs, holding a partial value on its way to 36500.
		WaitFor(() => view.pointTextMesh.text != "0", 2);
		Assert.InRange(int.Parse(view.pointTextMesh.text), 1, 36499);
		// The best score stays 0 until counting ends, then bounces (y scale above 1.2) and settles
		// back to one.
		Assert.Equal("0", view.bestPointTextMesh.text);
		WaitFor(() => view.pointTextMesh.text == "36500", 1);
		Play("wait 0.2");
		Assert.True(view.bestPointTextMesh.transform.localScale.y > 1.2f);
		var shown = Play("wait 1\nshow");
		Assert.Equal(Vector3.one, view.bestPointTextMesh.transform.localScale);
		// 36500 points give 36 exp in whole thousands; the 2 gems are the first-clear gem plus one
		// for the level gained.
		foreach (var text in new[] { "bestPointTextMesh: 36500", "goldTextMesh: 120", "expTextMesh: 36", "expToNextTextMesh: 72", "gemTextMesh: 2",
			"messageAlertViewController/messageTextMesh: First clear bonus! /  / You got 1 gem!" }) Assert.Contains(text, shown);
		// The level up alert waits until the first-clear message is closed.
		Assert.DoesNotContain("levelUpAlertViewController", shown);

		shown = Play("tap messageAlertViewController/okButton\nwait 2\nshow");
		Assert.Contains("levelUpAlertViewController/oldLevelTextMesh: 1", shown);
		Assert.Contains("levelUpAlertViewController/newLevelTextMesh: 2", shown);
		var saved = Restart();
		// The values read back after Restart match, so they were saved and not only held in
		// memory.
		Assert.Equal(new long[] { 36500, 120, 36, 2 }, new long[] { saved.bestScore, saved.gold, saved.exp, saved.gem });
	}

	[Fact]
	public void AFirstClearOfTheLastDungeonEndsInAStaffRollTimedToTheMusicThatATapLeavesOnlyOnceEnded()
	{
		Player();
		Play("wait 1");
		GameData.Instance.tutorialStep = 99;
		var legend = Dungeon.Dungeons.Last();
		// The value AddClearedDungeon returns becomes the first-clear flag, and the result names
		// the last dungeon, which leads the main scene to the ending.
		Result(0, 0, GameData.Instance.AddClearedDungeon(legend)).dungeonId = legend.id;
		LoadSceneManager.LoadMainScene();
		WaitFor(() => Kit.Live<MessageAlertViewController>().Any(), 5);
		Play("wait 1\ntap messageAlertViewController/okButton");
		ReadLines();
		// The first-clear alert and two sets of lines come before the ending scene loads.
		ReadLines();
		var shown = Play("wait 2\nshow");
		Assert.Contains("scene 04_Ending", shown);
		var ending = Kit.Live<EndingViewController>().Single();
		var music = Kit.Live<EndingParameter>().Single().audioSource;
		Assert.True(music.isPlaying);
		Assert.Contains("EndingViewController/staffrollTextMesh: " + ending.staffrollTextMesh.text.Replace("\n", " / "), shown);
		// isFirstClear is reset once the ending has started.
		Assert.False(GameData.Instance.isFirstClear);

		var roll = ending.staffrollTextMesh.transform;
		float y = roll.localPosition.y;
		Play("wait 10");
		// The roll rises while the music plays.
		Assert.True(roll.localPosition.y > y);
		Assert.True(ending.characterSpriteLeft.gameObject.activeSelf);
		Assert.False(ending.characterSpriteRight.gameObject.activeSelf);
		Play("wait 3.5");
		var sides = new[] { ending.characterSpriteLeft.transform, ending.characterSpriteRight.transform };
		var heights = sides.Select(side => side.localPosition.y).ToArray();
		Play("wait 0.1");
		// 13.5 in, both characters are shown and each one rises over the next 0.1.
		Assert.All(sides, side => Assert.True(side.gameObject.activeSelf && side.localPosition.y > heights[Array.IndexOf(sides, side)]));

		// Waits until under one second of music is left; a tap then neither leaves the scene (no
		// "scene" line in the output) nor stops the roll.
		WaitFor(() => music.time > music.clip.length - 1, 60);
		y = roll.localPosition.y;
		Assert.DoesNotContain("scene", Play("tap bgUIItem\nwait 0.5"));
		Assert.True(roll.localPosition.y > y);
		WaitFor(() => !music.isPlaying, 2);
		y = roll.localPosition.y;
		Play("wait 0.5");
		// Once the music stops, the roll holds still.
		Assert.Equal(y, roll.localPosition.y);
		// \r is removed so the comparison holds with either line ending; leaving goes through the
		// loading scene to the title.
		Assert.Equal("scene 99_Loading\nscene 01_Title\n", Play("tap bgUIItem\nwait 1").Replace("\r", ""));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AFirstQuestThatLevelsUpGoesOnThroughTheTutorialWhicheverAlertClosesFirst(bool levelUpFirst)
	{
		Player();
		// Takes a new player from the title through the opening lines and the dungeon choice into
		// the first quest.
		Play("wait 3\ntap background\nwait 8\ntap characterLines\nwait 2\ntap playButton\nwait 2\ntap dungeonRowPrefab(Clone)[0]\nwait 2\ntap selectItemsViewController/bottomButtonsController/playButton\nwait 3");
		PlayQuest();
		WaitFor(() => Kit.Live<LevelUpAlertViewController>().Any(), 10);
		Assert.True(GameData.Instance.level.level > 1);
		long gold = GameData.Instance.gold;
		// levelUpFirst decides whether the level up alert closes before or after the three sets of
		// lines; both orders must lead to the same shop rewards.
		if (levelUpFirst) Play("tap levelUpAlertViewController/cancelButton\nwait 2");
		for (int i = 0; i < 3; i++) {
			ReadLines();
			Play("wait 2");
		}
		var shown = Play((levelUpFirst ? "" : "tap levelUpAlertViewController/cancelButton\nwait 2\n") + "tap questResultViewController/cancelButton\nwait 2\ntap shopButton\nwait 6\ntap characterLines\nwait 8\nshow");
		Assert.Contains("characterLines/textMesh: You got 120 gold!", shown);
		// The shop lines pay exactly 120 gold on top of what the quest gave.
		Assert.Equal(gold + 120, GameData.Instance.gold);
		shown = Play("tap characterLines\nwait 2\ntap weaponRow/upgradeButton\nwait 1\ntap shieldRow/upgradeButton\nwait 8\ntap characterLines\nwait 8\nshow");
		Assert.Contains("characterLines/textMesh: You got 5 gems!", shown);
		// The upgrades bought with that gold reach the second weapon and shield, and the next
		// lines give 5 gems.
		Assert.Equal(new[] { "Wooden Sword", "Pod Lid" }, new[] { GameData.Instance.weapon.name, GameData.Instance.shield.name });
	}

	[Theory]
	[InlineData(1, new[] { "Tutorial.AboutPanels", "Tutorial.AboutAttackBar" }, new[] { 584f, 24 })]
	[InlineData(5, new[] { "Tutorial.AboutItem", "Tutorial.AboutSpirit", "Tutorial.GoodLuck" }, new[] { 84f, 104, 0 })]
	public void TheTutorialTellsAboutTheQuestOverAHighlightAtStepsOneAndFiveAndEndsAfterStepFive(int step, string[] keys, float[] highlightHeights)
	{
		EnterQuest(tutorialStep: step);
		var tutorial = Game.tutorialManager;
		// Waits for the highlight, which shows at both steps before their first lines.
		WaitFor(() => tutorial.twincleSprite.gameObject.activeSelf, 15);
		var bar = Game.guiBottomViewController.emenyAttackBar;
		for (int i = 0; i < keys.Length; i++) {
			WaitFor(() => Game.guiBottomViewController.characterLines.arrowTextMesh.gameObject.activeInHierarchy, 10);
			Assert.Contains("characterLines/textMesh: " + Utils.Translate(keys[i]).Replace("\n", " / "), Play("show"));
			var masks = new[] { tutorial.twincleSprite, tutorial.maskTop, tutorial.maskBottom, tutorial.maskLeft, tutorial.maskRight };
			// A height of 0 stands for no highlight: the twinkle and all four masks are hidden.
			Assert.All(masks, mask => Assert.Equal(highlightHeights[i] > 0, mask.gameObject.activeSelf));
			if (highlightHeights[i] > 0) Assert.Equal(highlightHeights[i], tutorial.twincleSprite.dimensions.y);
			float gauge = bar.dimensions.x;
			Play("wait 1");
			// The gauge holds still while tutorial lines are up; at step 1 it already has some
			// fill, at step 5 it is empty.
			Assert.Equal(gauge, bar.dimensions.x);
			Assert.Equal(step == 1, gauge > 0);
			Play("tap characterLines\nwait 0.5");
		}
		Assert.False(tutorial.twincleSprite.gameObject.activeSelf);
		// Step 1 stays at 1 after its lines, while step 5 moves on to 99.
		Assert.Equal(step == 1 ? 1 : 99, GameData.Instance.tutorialStep);
		Play("wait 1");
		// After the lines close, the gauge starts filling.
		Assert.True(bar.dimensions.x > 0);
	}

	[Fact]
	public void ABattleTrackLoopsBetweenItsLoopPointsAndTheWalkingMusicComesBackAfterTheBattleWinSound()
	{
		EnterQuest(Strong);
		var music = Kit.Live<AudioManager>().Single().bgmAudioSource;
		Assert.True(music.isPlaying);
		WaitFor(PanelsShown, 10);
		var track = Kit.Live<LoopableAudioSource>().Single(source => source.audioSource.isPlaying);
		Assert.Equal("battleBGMNormal1", track.audioSource.clip.name);
		// The battle track replaces the walking music.
		Assert.False(music.isPlaying);
		WaitFor(() => track.audioSource.time > track.loopOut - 0.1f, 60);
		Play("wait 0.2");
		Assert.True(track.audioSource.isPlaying);
		// Within 0.1 of loopOut, and 0.2 later, playback must have jumped back to within 0.3 past
		// loopIn instead of running on or stopping.
		Assert.InRange(track.audioSource.time, track.loopIn, track.loopIn + 0.3f);

		// The Strong hero wins this battle with a single full board.
		TapPanels();
		WaitFor(() => Kit.Live<AudioSource>().Any(source => source.clip.name == "battleWin"), 5);
		// During the win sound, both the battle track and the walking music are silent.
		Assert.False(track.audioSource.isPlaying || music.isPlaying);
		WaitFor(() => music.isPlaying, 1);
		// The walking music returns within 1, and by then the win sound's source is gone.
		Assert.DoesNotContain(Kit.Live<AudioSource>(), source => source.clip.name == "battleWin");
	}

	[Fact]
	public void InTheEditorTheQuestSceneSetsUpTheChosenTestData()
	{
		Player();
		// Scenes.Quest is private and static, so it is found by reflection and wrapped as an
		// Action for the registered setup.
		var quest = (Action)Delegate.CreateDelegate(typeof(Action), typeof(Scenes).GetMethod("Quest", BindingFlags.NonPublic | BindingFlags.Static));
		EngineHost.RegisterScene("03_Quest", () => {
			quest();
			var game = Kit.Live<GameManager>().Single();
			// Index 0 is a default entry, so selecting index 1 is what puts these values in
			// effect.
			game.testData = new[] { new GameManager.TestData(), new GameManager.TestData { level = 20, gold = 1000000, gem = 30, weapon = "iron", shield = "iron", dungeon = "Master" } };
			game.testDataIndex = 1;
		});
		// Set before loading so the scene starts in editor mode.
		EngineHost.IsEditor = true;
		EngineHost.LoadScene("03_Quest");
		var shown = Play("wait 4\nshow");

		var data = GameData.Instance;
		string[] items = { Item.HealSmallId, Item.HealLargeId, Item.HealFullId, Item.ResurrectionId };
		Assert.Equal(20, data.level.level);
		// All four items are bought from the 1000000 gold, so gold is that amount less their
		// prices.
		Assert.Equal(1000000 - items.Sum(id => Item.FromId(id).price), data.gold);
		Assert.Equal(30, data.gem);
		Assert.Equal(new[] { "iron", "iron" }, new[] { data.weapon.id, data.shield.id });
		Assert.All(items, id => Assert.True(data.HasItem(id)));
		// hp is full at the level 20 value, index 19.
		Assert.Contains("hpValueTextMesh: " + HeroLevel.Levels[19].hp + " / " + HeroLevel.Levels[19].hp, shown);
		Assert.Contains("battleNumberTextMesh: Battle 1/10", shown);
		WaitFor(() => Game.gameViewController.currentMonster != null, 3);
		Assert.Same(Dungeon.DungeonById("Master").monsters[0], Game.gameViewController.currentMonster);
	}
}
