// Stand-in for the engine's bridge to a Java class of an Android plug-in (AndroidJavaClass) and,
// behind it, for the device side of the game's own Android plug-in: a 640 x 960 screen, not an
// Amazon device, no share service, local notifications and the ad banner state kept, chat calls
// recorded, the store page address of a bundle identifier. Any other method is an error.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class AndroidJavaClass {
	readonly string className;

	public AndroidJavaClass(string className) { this.className = className; }

	public void CallStatic(string methodName, params object[] args) { AndroidDevice.Call(className, methodName, args); }

	public T CallStatic<T>(string methodName, params object[] args) { return (T)AndroidDevice.Call(className, methodName, args); }
}

public static class AndroidDevice {
	// The scheduled local notifications, each as "message, button title, seconds from now".
	public static readonly List<string> Notifications = new List<string>();
	// The chat calls, each as "name(arguments)".
	public static readonly List<string> ChatCalls = new List<string>();
	public static bool BannerShown { get; private set; }

	internal static void Reset() {
		Notifications.Clear();
		ChatCalls.Clear();
		BannerShown = false;
	}

	internal static object Call(string className, string name, object[] args) {
		switch (name) {
		case "screenWidth": return Screen.width;
		case "screenHeight": return Screen.height;
		case "isOnAmazon": return false;
		case "shareText": return false;
		case "scheduleLocalNotification": Notifications.Add(string.Join(", ", args)); return true;
		case "cancelAllLocalNotifications": Notifications.Clear(); return null;
		case "toggleAdBanner": BannerShown = (bool)args[0]; return null;
		case "setupLobi":
		case "presentLobiChatRoom": ChatCalls.Add(name + "(" + string.Join(",", args) + ")"); return null;
		case "storeUrlOfApp": return "https://play.google.com/store/apps/details?id=" + args[0];
		default: throw new InvalidOperationException(className + " has no static method " + name);
		}
	}
}

}
