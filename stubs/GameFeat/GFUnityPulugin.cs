// Stand-in for the GameFeat ad plug-in (its class name keeps the plug-in's spelling): shows
// nothing, records each call as "name(arguments)" in Calls and writes it to the game's log.
using System.Collections.Generic;

public static class GFUnityPulugin
{
	public static readonly List<string> Calls = new List<string>();

	private static void Record(string name, params object[] args)
	{
		string call = name + "(" + string.Join(",", args) + ")";
		Calls.Add(call);
		Debug.Log("GameFeat:" + call);
	}

	public static void activate(string mediaId) { Record("activate", mediaId); }
	public static void start(string mediaId) { Record("start", mediaId); }
	public static void initGFIconController() { Record("initGFIconController"); }
	public static void setIconAppNameColor(float r, float g, float b) { Record("setIconAppNameColor", r, g, b); }
	public static void addIconView(int x, int y, int width, int height) { Record("addIconView", x, y, width, height); }
	public static void iconLoadAd(string mediaId) { Record("iconLoadAd", mediaId); }
	public static void iconStopAd() { Record("iconStopAd"); }
	public static void removeIconAd() { Record("removeIconAd"); }
	public static void initGFPopupView() { Record("initGFPopupView"); }
	public static void setPopupAdSchedule(int schedule) { Record("setPopupAdSchedule", schedule); }
	public static void popupLoadAd(string mediaId) { Record("popupLoadAd", mediaId); }
}
