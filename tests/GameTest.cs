// Test base: every test starts the game afresh (no objects, no saved game in a temporary folder,
// the game's singletons and static handlers cleared), as a new start of the program would.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	/// <summary>The engine's log (standard error) during the test.</summary>
	protected readonly StringWriter log = new StringWriter();
	readonly TextWriter standardError = Console.Error;
	GamePlayer player;

	protected GameTest()
	{
		EngineHost.Reset();
		Directory.CreateDirectory(saveFolder);
		EngineHost.SetSaveFolder(saveFolder);
		ClearStatics();
		Console.SetError(log);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		ClearStatics();
		Console.SetError(standardError);
		Directory.Delete(saveFolder, true);
	}

	/// <summary>Drops the game's singletons and static event handlers, as a new start of the program.</summary>
	protected static void ClearStatics()
	{
		foreach (var type in typeof(GameData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
			foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (field.IsLiteral || field.IsInitOnly) continue;
				var fieldType = field.FieldType;
				if (typeof(UnityEngine.Object).IsAssignableFrom(fieldType) || typeof(Delegate).IsAssignableFrom(fieldType) || fieldType == type) {
					field.SetValue(null, null);
				}
			}
		}
		typeof(LoadSceneManager).GetField("sceneNameToLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		TapjoyPlugin.ResetForTest();
	}

	/// <summary>The console player on the game's scenes, started at the title.</summary>
	protected GamePlayer Player()
	{
		player = new GamePlayer(output);
		player.Start();
		return player;
	}

	/// <summary>Runs player commands, one a line, and returns what they printed.</summary>
	protected string Play(string commands)
	{
		if (player == null) Player();
		var text = output.GetStringBuilder();
		var start = text.Length;
		foreach (var line in commands.Split('\n')) player.Execute(line);
		return text.ToString(start, text.Length - start);
	}

	/// <summary>A fresh start of the program on the same save folder; returns the reloaded game data.</summary>
	protected GameData Restart()
	{
		ClearStatics();
		EngineHost.SetSaveFolder(saveFolder);
		return GameData.Instance;
	}

	/// <summary>A quest result of the first dungeon, as the quest scene hands it over.</summary>
	protected static QuestResult Result(int point, long gold, bool isFirstClear = false)
	{
		var result = new GameObject("QuestResult").AddComponent<QuestResult>();
		result.point = point;
		result.gold = gold;
		result.dungeonId = "Introduction";
		result.isClear = true;
		result.isFirstClear = isFirstClear;
		return result;
	}

	/// <summary>
	/// From the title into a dungeon's quest as the item choice's play button leads there (a quest
	/// parameter, then the loading scene), the game data set up first with the test data; the
	/// tutorial is over unless a step is given.
	/// </summary>
	protected void EnterQuest(GameManager.TestData data = null, int dungeon = 0, int tutorialStep = 99)
	{
		Player();
		Play("wait 1");
		if (data != null) GameData.Instance.SetTestData(data);
		if (tutorialStep > 0) GameData.Instance.tutorialStep = tutorialStep;
		new GameObject("QuestParameter").AddComponent<QuestParameter>().dungeon = Dungeon.Dungeons[dungeon];
		LoadSceneManager.LoadQuestScene();
		WaitFor(LoadSceneManager.IsQuestSceneLoaded, 1);
	}

	/// <summary>Steps frames until the condition holds, for at most limit seconds of game time.</summary>
	protected static void WaitFor(Func<bool> condition, float limit = 30)
	{
		for (int i = (int)(limit / GamePlayer.Frame); i > 0 && !condition(); i--) EngineHost.Step(GamePlayer.Frame);
		Assert.True(condition(), "not within " + limit + " s");
	}

	/// <summary>
	/// Starts the player and taps through the title to the main screen; unless the tutorial is
	/// wanted, it is marked finished first (its own step setter), as after an earlier play.
	/// </summary>
	protected string ToMainScreen(bool tutorial = false)
	{
		if (!tutorial) GameData.Instance.tutorialStep = GameData.TutorialStepFinished;
		return Play("wait 3\ntap background\nwait 4");
	}

	protected static void Step(float seconds)
	{
		EngineHost.Run(seconds, GamePlayer.Frame);
	}
}
