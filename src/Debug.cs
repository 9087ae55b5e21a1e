/// <summary>
/// Wraps UnityEngine.Debug so that break and log calls take effect only in debug builds. In release
/// builds each method returns without doing anything, and isDebugBuild passes Unity's own flag
/// through.
/// </summary>
public static class Debug
{
	public static bool isDebugBuild
	{
		get
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	public static void Break() {
		if (isDebugBuild)
			UnityEngine.Debug.Break();
	}

	public static void Log(object message) {
		if (isDebugBuild)
			UnityEngine.Debug.Log(message);
	}

	public static void Log(object message, UnityEngine.Object context) {
		if (isDebugBuild)
			UnityEngine.Debug.Log(message, context);
	}
	
	public static void LogWarning(object message) {
		if (isDebugBuild)
			UnityEngine.Debug.LogWarning(message);
	}
	
	public static void LogError(object message) {
		if (isDebugBuild)
			UnityEngine.Debug.LogError(message);
	}
}
