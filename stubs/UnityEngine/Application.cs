// Stand-in for the engine's Application, Time, Screen, Debug and Resources: scene loading by name
// (switched at the end of the frame), the frame clock the host steps, a 640 x 960 screen, logs to
// standard error (a development player, so isDebugBuild is true), and the objects the host
// registered under resource paths.
using System;

namespace UnityEngine {

public static class Application {
	internal static bool isEditorFlag;
	internal static int level;
	internal static string levelName = "";

	public static bool isEditor { get { return isEditorFlag; } internal set { isEditorFlag = value; } }
	public static int loadedLevel { get { return level; } }
	public static string loadedLevelName { get { return levelName; } }

	public static void LoadLevel(string name) { Engine.pendingScene = name; }
	public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadAsync(name); }
}

public static class Time {
	internal static double now;
	internal static float dt, scale = 1;
	internal static int frame;

	public static float time { get { return (float)now; } }
	public static float deltaTime { get { return dt; } }
	public static float timeScale { get { return scale; } set { scale = value; } }
}

public static class Screen {
	public static int width { get { return 640; } }
	public static int height { get { return 960; } }
}

public static class Debug {
	public static bool isDebugBuild { get { return true; } }

	static string Text(object message) { return message == null ? "Null" : message.ToString(); }

	public static void Log(object message) { Console.Error.WriteLine(Text(message)); }
	public static void Log(object message, Object context) { Log(message); }
	public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
	public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
	public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	// Pauses the editor; nothing to pause in a player.
	public static void Break() { Console.Error.WriteLine("Debug.Break"); }
}

public static class Resources {
	public static Object Load(string path) {
		return Engine.resources.TryGetValue(path, out var obj) && obj != null ? obj : null;
	}
}

}
