// The console player's quest scene (03_Quest): the game manager with the hero, the game view, the
// top and bottom battle GUI, the pause and game-over views, the tutorial's quest highlights, the
// quest result prefab, the effect sounds and the looping battle tracks.
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] questClips = {
		"attack", "attackCritical", "attackMiss", "battleWin", "damage", "gameOver", "healPlayer", "monsterDestroy",
		"monsterEncounter", "panelHealFailed", "panelMagic", "panelNG", "panelOK", "voice"
	};
	static readonly string[] battleTracks = { "battleBGMNormal1", "battleBGMNormal2", "battleBGMBoss", "battleBGMLastBoss" };

	static void Quest()
	{
		Kit.NewScene();
		// The manager is made first so that it wakes before the buttons that ask for it.
		var game = Kit.Part<GameManager>("GameManager", null);
		MainCamera();
		QuestAudio();
		var gui = QuestGUI();
		var bottom = QuestBottom();
		game.guiGameViewController = gui;
		game.guiBottomViewController = bottom;
		game.tutorialManager = QuestTutorial(gui, bottom);
		game.questResultPrefab = EngineHost.NewPrefab("questResultPrefab");
		game.questResultPrefab.AddComponent<QuestResult>();
		Kit.Fill(game);

		var view = game.gameViewController;
		view.encounterParticles.audioClipName = "monsterEncounter";
		foreach (var particles in new[] { view.encounterParticles, view.destroyParticles }) {
			particles.particles = new ParticleSystem[2];
			Kit.Fill(particles);
			foreach (var particle in particles.particles) particle.duration = 0.8f;
		}

		var pause = game.guiPauseViewController;
		Label(pause.gameObject, "Label.Pause");
		Label(pause.resumeButton.gameObject, "Label.Resume");
		Label(pause.quitButton.gameObject, "Label.Quit");
		pause.gameObject.SetActive(false);
		Label(game.gameOverViewController.backgroundSprite.gameObject, "Label.GameOver");
	}

	/// <summary>The effects the quest scripts play (each spirit plays its id) and the battle tracks.</summary>
	static void QuestAudio()
	{
		var names = new string[questClips.Length + Spirit.Spirits.Length];
		questClips.CopyTo(names, 0);
		for (int i = 0; i < Spirit.Spirits.Length; i++) names[questClips.Length + i] = Spirit.Spirits[i].id;
		var audio = Audio(names);
		audio.loopableClipNames = battleTracks;
		audio.loopableAudioSources = new LoopableAudioSource[battleTracks.Length];
		Kit.Fill(audio);
		for (int i = 0; i < battleTracks.Length; i++) {
			var track = audio.loopableAudioSources[i];
			track.audioSource.clip = EngineHost.NewClip(battleTracks[i], 60);
			track.audioSource.playOnAwake = false;
			track.loopIn = 4.772f;
			track.loopOut = 53.345f;
		}
	}

	/// <summary>The top GUI; item and spirit buttons take the touch on their own object, beside their collider and border.</summary>
	static QuestGUIGameViewController QuestGUI()
	{
		var gui = Kit.Part<QuestGUIGameViewController>("guiGameViewController", null);
		for (int i = 0; i < gui.itemButtons.Length; i++) {
			var button = QuestButton<ItemButton>("itemButtons[" + i + "]", gui.gameObject, 80);
			button.uiItem = button.GetComponent<tk2dUIItem>();
			button.borderSprite = button.GetComponent<tk2dSlicedSprite>();
			Kit.Fill(button);
			gui.itemButtons[i] = button;
		}
		for (int i = 0; i < gui.spiritButtons.Length; i++) {
			var button = QuestButton<SpiritButton>("spiritButtons[" + i + "]", gui.gameObject, 100);
			button.uiItem = button.GetComponent<tk2dUIItem>();
			button.borderSprite = button.GetComponent<tk2dSlicedSprite>();
			Kit.Fill(button);
			gui.spiritButtons[i] = button;
		}
		Kit.Fill(gui);
		var status = gui.statusView;
		status.statusBarSprite.dimensions = status.statusBarDamageSprite.dimensions = new Vector2(200, 20);
		status.nameTextMesh.text = "Hero";
		status.hpTextMesh.text = Utils.Translate("Label.HP");
		gui.bossTextMesh.text = "BOSS";
		return gui;
	}

	/// <summary>A quest button: its touch item, border sprite and collider on its own object.</summary>
	static T QuestButton<T>(string name, GameObject parent, float size) where T : Component
	{
		var button = Kit.Part<T>(name, parent);
		Kit.With<tk2dUIItem>(button);
		Kit.With<tk2dSlicedSprite>(button).dimensions = new Vector2(size, size);
		Kit.With<BoxCollider>(button);
		return button;
	}

	/// <summary>The bottom GUI: nine numbered panels in a grid under the turning anchor, the attack bar, tips and lines.</summary>
	static QuestGUIBottomViewController QuestBottom()
	{
		var bottom = Kit.Make<QuestGUIBottomViewController>("guiBottomViewController");
		bottom.pannels.transform.parent = bottom.pannelsAnchor.transform;
		for (int i = 0; i < 9; i++) {
			var panel = Kit.Part<NumberPanel>("panel" + i, bottom.pannels);
			panel.transform.localPosition = new Vector3((i % 3 - 1) * 200, (1 - i / 3) * 200, 0);
			Kit.With<tk2dSlicedSprite>(panel).dimensions = new Vector2(180, 180);
			Kit.With<tk2dUIItem>(panel);
			Kit.Fill(panel);
		}
		bottom.emenyAttackBar.dimensions = new Vector2(632, 20);
		bottom.tipTextMesh.transform.parent = bottom.tips.transform;
		Kit.With<tk2dUIItem>(bottom.characterLines);
		bottom.characterLines.arrowTextMesh.text = "v";
		return bottom;
	}

	/// <summary>The tutorial's quest part: its masks, and the panels, bar and first buttons it highlights.</summary>
	static TutorialManager QuestTutorial(QuestGUIGameViewController gui, QuestGUIBottomViewController bottom)
	{
		var tutorial = Kit.Part<TutorialManager>("tutorialManager", null);
		var masks = tutorial.gameObject;
		tutorial.maskTop = Kit.Part<tk2dSlicedSprite>("maskTop", masks);
		tutorial.maskRight = Kit.Part<tk2dSlicedSprite>("maskRight", masks);
		tutorial.maskBottom = Kit.Part<tk2dSlicedSprite>("maskBottom", masks);
		tutorial.maskLeft = Kit.Part<tk2dSlicedSprite>("maskLeft", masks);
		tutorial.twincleSprite = Kit.Part<tk2dSlicedSprite>("twincleSprite", masks);
		tutorial.panels = bottom.pannels.transform;
		tutorial.attackBar = bottom.emenyAttackBar;
		tutorial.firstItemButtonInQuest = gui.itemButtons[0].borderSprite;
		tutorial.firstSpiritButtonInQuest = gui.spiritButtons[0].borderSprite;
		return tutorial;
	}
}
