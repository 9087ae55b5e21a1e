// Tests of the game's own behaviours on the engine stand-in: each builds its objects as a scene
// would hold them (EngineHost.Build, wired with the player's Kit), then steps frames.
using System.Collections;
using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
	/// <summary>Only a host for coroutines that the game's callers would run on their own objects.</summary>
	public class CoroutineHost : MonoBehaviour {}

	/// <summary>A main view with its texts and buttons, none of the other views.</summary>
	static MainViewController MainView()
	{
		// Every public text-mesh and UI-item field gets an object of its own, named after the
		// field, made by Kit.Make under the main view's object; all other fields stay unset.
		var main = new GameObject("mainViewController").AddComponent<MainViewController>();
		foreach (var field in typeof(MainViewController).GetFields()) {
			if (field.FieldType == typeof(tk2dTextMesh) || field.FieldType == typeof(tk2dUIItem)) {
				field.SetValue(main, Kit.Make(field.FieldType, field.Name, main.gameObject));
			}
		}
		main.spiritSprites = main.spiritBGSprites = new tk2dSprite[0];
		return main;
	}

	/// <summary>Music on a looping source, one effect "se" of one second, one loopable track "battle" looping 1..2 s of a 3 s clip.</summary>
	static AudioManager Audio()
	{
		var audio = Kit.Make<AudioManager>("AudioManager");
		// Clip lengths used by the timing checks: music 60 s, effect 1 s, loopable track 3 s.
		audio.bgmAudioSource.clip = EngineHost.NewClip("bgm", 60);
		audio.bgmAudioSource.loop = true;
		audio.seAudioSourcePrefab.AddComponent<AudioSource>();
		// clipNames and clips are paired index for index here, as are loopableClipNames and
		// loopableAudioSources, so "se" and "battle" each sit at index 0.
		audio.clipNames = new[] { "se" };
		audio.clips = new[] { EngineHost.NewClip("se", 1) };
		var battle = Kit.Make<LoopableAudioSource>("battle", audio.gameObject);
		battle.audioSource.clip = EngineHost.NewClip("battle", 3);
		battle.audioSource.playOnAwake = false;
		battle.loopIn = 1;
		// The track plays from 0 s and, reaching 2 s, is expected to go back to 1 s, repeating the
		// 1..2 s stretch.
		battle.loopOut = 2;
		audio.loopableClipNames = new[] { "battle" };
		audio.loopableAudioSources = new[] { battle };
		return audio;
	}

	static CoroutineHost Host()
	{
		return new GameObject("host").AddComponent<CoroutineHost>();
	}

	[Fact]
	public void ViewIsPresentedAndDismissed()
	{
		MainViewController main = null;
		SelectItemsViewController items = null;
		EngineHost.Build(() => {
			Kit.NewScene();
			main = MainView();
			items = Kit.Make<SelectItemsViewController>("selectItemsViewController");
		});
		Step(0.1f);
		Assert.False(items.gameObject.activeSelf);
		int itemsShown = 0, itemsHidden = 0, mainShown = 0, mainHidden = 0;
		// The counters are hooked after the first step, so they count only what follows
		// PresentView.
		items.DidShow += () => itemsShown++;
		items.DidHide += () => itemsHidden++;
		main.DidShow += () => mainShown++;
		main.DidHide += () => mainHidden++;

		main.PresentView(items);
		// At 0.2 s the view is still on its way in, off the origin and not yet reported shown; by
		// 1 s in all it has landed at the origin and main has been hidden once.
		Step(0.2f);
		Assert.Equal(0, itemsShown);
		Assert.NotEqual(Vector3.zero, items.transform.position);
		Step(0.8f);
		Assert.Equal(1, itemsShown);
		Assert.Equal(1, mainHidden);
		Assert.Equal(Vector3.zero, items.transform.position);
		Assert.True(items.gameObject.activeSelf);
		Assert.False(main.gameObject.activeSelf);
		Assert.Same(items, BaseViewController.PresentedViewController());

		Assert.True(items.cancelButton.Touch());
		Assert.True(main.gameObject.activeSelf);
		Step(1);
		// Each counter ends at 1: dismissing fires the items' hide and main's show once, without
		// repeating the earlier show or hide.
		Assert.Equal(1, itemsHidden);
		Assert.Equal(1, mainShown);
		Assert.Equal(1, itemsShown);
		Assert.Equal(1, mainHidden);
		Assert.True(main.gameObject.activeSelf);
		Assert.False(items.gameObject.activeSelf);
		Assert.Same(main, BaseViewController.PresentedViewController());
	}

	[Fact]
	public void AlertShowsOverDimmedBackgroundAndRunsOkOnce()
	{
		MainUIManager ui = null;
		MessageAlertViewController alert = null;
		EngineHost.Build(() => {
			Kit.NewScene();
			MainView();
			ui = new GameObject("MainUIManager").AddComponent<MainUIManager>();
			ui.alertBackgroundView = new GameObject("alertBackgroundView");
			ui.alertBackgroundView.AddComponent<tk2dSlicedSprite>();
			alert = Kit.Make<MessageAlertViewController>("messageAlertViewController");
			ui.messageAlertViewController = alert;
		});
		Step(0.1f);
		Assert.False(alert.gameObject.activeSelf);
		Assert.False(ui.alertBackgroundView.activeSelf);

		int ran = 0;
		// Starts true so the later assert passes only if the callback really ran and saw the alert
		// inactive.
		bool alertActiveAtRun = true;
		ui.ShowMessageAlertView("Title", "short", () => { ran++; alertActiveAtRun = alert.gameObject.activeSelf; });
		Assert.True(alert.gameObject.activeSelf);
		Assert.True(ui.alertBackgroundView.activeSelf);
		Step(1);
		Assert.Equal(0.7f, ui.alertBackgroundView.GetComponent<tk2dSlicedSprite>().color.a, 3);
		Assert.Equal(0f, alert.transform.position.y, 3);
		// Panel height for a one-line message, compared later with the five-line one.
		float shortHeight = alert.bgSprite.dimensions.y;

		Assert.True(alert.okButton.Touch());
		// A second touch while the alert is closing must not run the action again; it runs once,
		// after a step, with the alert already inactive.
		alert.okButton.Touch();
		Assert.Equal(0, ran);
		Step(1);
		Assert.Equal(1, ran);
		Assert.False(alertActiveAtRun);
		Assert.False(alert.gameObject.activeSelf);
		Assert.False(ui.alertBackgroundView.activeSelf);

		ui.ShowMessageAlertView("Title", "a\nlong\nmessage\nof\nfive lines", () => ran++);
		Step(1);
		Assert.True(alert.bgSprite.dimensions.y > shortHeight);
		// Cancel closes the alert without running the action, so ran stays at 1.
		Assert.True(alert.cancelButton.Touch());
		Step(1);
		Assert.Equal(1, ran);
		Assert.False(alert.gameObject.activeSelf);
		Assert.False(ui.alertBackgroundView.activeSelf);
	}

	[Fact]
	public void NumberPanelShowsItsNumberAndHides()
	{
		NumberPanel panel = null;
		CoroutineHost host = null;
		EngineHost.Build(() => {
			Kit.NewScene();
			host = Host();
			panel = Kit.Make<NumberPanel>("panel");
			panel.gameObject.AddComponent<tk2dSlicedSprite>();
		});
		Step(0.1f);
		Assert.False(panel.gameObject.activeSelf);
		Assert.False(panel.IsDisplayed());

		// Display runs on the separate host, as a caller would run it from its own object; the
		// panel itself starts out inactive.
		host.StartCoroutine(panel.Display(7));
		Step(0.6f);
		Assert.True(panel.gameObject.activeSelf);
		Assert.True(panel.IsDisplayed());
		Assert.Equal(7, panel.Number());
		Assert.Equal("7", panel.textMesh.text);
		Assert.Equal(1f, panel.transform.localScale.x, 3);
		Assert.Equal(1f, panel.GetComponent<tk2dSlicedSprite>().color.a, 3);

		host.StartCoroutine(panel.Hide());
		Step(0.5f);
		Assert.False(panel.gameObject.activeSelf);
		Assert.False(panel.IsDisplayed());
		Assert.Equal(-1, panel.Number());

		// Each show and hide spins twice and ends upright, a hide during a hide too.
		System.Action upright = () => Assert.InRange((panel.transform.localEulerAngles.z + 180) % 360, 179.9f, 180.1f);
		for (int i = 0; i < 4; i++) {
			host.StartCoroutine(panel.Display(i));
			Step(0.6f);
			// upright asks for (z + 180) % 360 within 179.9..180.1, meaning z within 0.1 of 0
			// modulo 360; for example 359.95 gives 539.95 % 360 = 179.95.
			upright();
			host.StartCoroutine(panel.Hide());
			Step(GamePlayer.Frame);
			// In the third round a second Hide starts one frame into the first, so two hides
			// overlap and must still end upright.
			if (i == 2) host.StartCoroutine(panel.Hide());
			Step(0.5f);
			upright();
		}
	}

	static int Seconds(string timer)
	{
		var parts = timer.Split(':');
		// Reads "m:ss" as seconds, e.g. "12:05" gives 12 * 60 + 5 = 725; only the first two parts
		// are read.
		return int.Parse(parts[0]) * 60 + int.Parse(parts[1]);
	}

	[Fact]
	public void StaminaTimerCountsGameTimeAndSavesOnPause()
	{
		StaminaTimer timer = null;
		EngineHost.Build(() => timer = new GameObject("StaminaTimer").AddComponent<StaminaTimer>());
		Assert.True(GameData.Instance.UseStamina());
		Step(0.5f);
		// The first reading is taken after half a second; each later one must be lower by exactly
		// the seconds stepped since.
		int start = Seconds(GameData.Instance.StaminaTimerString());
		Step(1);
		Assert.Equal(start - 1, Seconds(GameData.Instance.StaminaTimerString()));
		Step(3);
		Assert.Equal(start - 4, Seconds(GameData.Instance.StaminaTimerString()));

		// With timeScale at 0 three stepped seconds pass no game time, so the timer stays at start
		// - 4; timeScale goes back to 1 before going on.
		Time.timeScale = 0;
		Step(3);
		Assert.Equal(start - 4, Seconds(GameData.Instance.StaminaTimerString()));
		Time.timeScale = 1;

		Assert.False(DataManager.Instance().Exists("lastPause"));
		EngineHost.SendApplicationPause(true);
		Assert.True(DataManager.Instance().Exists("lastPause"));
	}

	[Fact]
	public void AudioWaitsForClipsPausesMusicAndLoopsTracks()
	{
		AudioManager audio = null;
		CoroutineHost host = null;
		MultipleParticles effect = null;
		EngineHost.Build(() => {
			Kit.NewScene();
			audio = Audio();
			host = Host();
			effect = Kit.Make<MultipleParticles>("effect");
			var first = Kit.Make<ParticleSystem>("first", effect.gameObject);
			first.duration = 1;
			var second = Kit.Make<ParticleSystem>("second", effect.gameObject);
			second.startDelay = 0.5f;
			second.duration = 1.5f;
			effect.particles = new[] { first, second };
		});
		var bgm = audio.bgmAudioSource;
		Step(0.1f);
		Assert.True(bgm.isPlaying);

		// An effect that pauses the music: the waiter resumes only after the clip's length.
		bool played = false;
		IEnumerator PlayEffect() {
			yield return host.StartCoroutine(AudioManager.PlayClip("se", true));
			played = true;
		}
		// PlayClip with true pauses the music at once, before any step, and the waiter resumes
		// only after the 1 s clip: not by 0.8 s, but by 1.2 s.
		host.StartCoroutine(PlayEffect());
		Assert.False(bgm.isPlaying);
		Step(0.8f);
		Assert.False(played);
		Step(0.4f);
		Assert.True(played);
		Assert.True(bgm.isPlaying);

		// Pause and resume go on from where the music was.
		AudioManager.PauseBGM();
		Assert.False(bgm.isPlaying);
		float at = bgm.time;
		Step(0.5f);
		Assert.Equal(at, bgm.time);
		AudioManager.PlayBGM();
		Step(0.5f);
		Assert.True(bgm.isPlaying);
		Assert.True(bgm.time > at);

		// A loopable track jumps back to its loop-in point and takes the pause and resume.
		AudioManager.PlayLoopableClip("battle");
		var battle = audio.loopableAudioSources[0].audioSource;
		Assert.False(bgm.isPlaying);
		Step(2.9f);
		Assert.True(battle.isPlaying);
		// Unlooped, the 3 s track would be at 2.9 s; instead it is within 1..2.1, back past its
		// loop-in point, with 0.1 s of slack past loop-out.
		Assert.InRange(battle.time, 1f, 2.1f);
		Step(4);
		Assert.True(battle.isPlaying);
		// While a loopable track is on, pause and resume act on it rather than the music, an
		// effect with pause set holds it for the 1 s clip, and stopping it brings the music back.
		AudioManager.PauseBGM();
		Assert.False(battle.isPlaying);
		Assert.False(bgm.isPlaying);
		AudioManager.PlayBGM();
		Assert.True(battle.isPlaying);
		host.StartCoroutine(AudioManager.PlayClip("se", true));
		Assert.False(battle.isPlaying);
		Step(1.2f);
		Assert.True(battle.isPlaying);
		Assert.False(bgm.isPlaying);
		AudioManager.StopLoopableClip("battle");
		Assert.False(battle.isPlaying);
		Assert.True(bgm.isPlaying);

		// Particles: done when the last one (0.5 s delay + 1.5 s) has ended.
		bool ended = false;
		IEnumerator PlayParticles() {
			yield return host.StartCoroutine(effect.Play());
			ended = true;
		}
		host.StartCoroutine(PlayParticles());
		// The first particle ends at 1 s and the second at 0.5 + 1.5 = 2 s, so Play is expected to
		// be still waiting at 1.8 s and done by 2.2 s.
		Step(1.8f);
		Assert.False(ended);
		Step(0.4f);
		Assert.True(ended);
	}

	[Fact]
	public void SceneSwitchKeepsKeptObjectsAndLoadsThroughLoadingScene()
	{
		StaminaTimer timer = null;
		AudioManager titleAudio = null, mainAudio = null;
		tk2dSlicedSprite bar = null;
		EngineHost.RegisterScene("01_Title", () => {
			Kit.NewScene();
			titleAudio = Audio();
			timer = new GameObject("StaminaTimer").AddComponent<StaminaTimer>();
			Kit.Make<LoadSceneManager>("LoadSceneManager");
		});
		EngineHost.RegisterScene("02_Main", () => {
			Kit.NewScene();
			mainAudio = Audio();
		});
		EngineHost.RegisterScene("99_Loading", () => {
			Kit.NewScene();
			bar = Kit.Make<LoadSceneManager>("LoadSceneManager").loadingBarSprite;
		});
		EngineHost.LoadScene("01_Title");
		Step(0.1f);
		Assert.Equal("01_Title", Application.loadedLevelName);

		LoadSceneManager.LoadMainScene();
		Step(1f / 30);
		Assert.Equal("99_Loading", Application.loadedLevelName);
		// Compared with == rather than Assert.Null: a destroyed object is still a non-null
		// reference, but the engine's == reports it as null; the title's audio manager is expected
		// gone one frame into the switch.
		Assert.True(titleAudio == null);
		float widest = 0;
		// Up to 30 frames of 1/30 s, one second, for the main scene to arrive, recording the
		// widest the loading bar grew, expected 600.
		for (int i = 0; i < 30 && Application.loadedLevelName != "02_Main"; i++) {
			Step(1f / 30);
			widest = Mathf.Max(widest, bar.dimensions.x);
		}
		Assert.Equal("02_Main", Application.loadedLevelName);
		Assert.Equal(600f, widest);
		Assert.True(bar == null);

		// The kept timer is still there; the title's audio manager let go of its place (OnDestroy),
		// so the main scene's one took it.
		Assert.True(timer != null);
		Assert.True(timer.gameObject.activeInHierarchy);
		// The main scene's audio manager now holds the place, so the static PauseBGM reaches its
		// music.
		Assert.True(mainAudio != null);
		Assert.True(mainAudio.bgmAudioSource.isPlaying);
		AudioManager.PauseBGM();
		Assert.False(mainAudio.bgmAudioSource.isPlaying);
	}
}
