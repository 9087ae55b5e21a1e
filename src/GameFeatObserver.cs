/*
 * Calls GFUnityPulugin at fixed points in this component's Unity lifecycle. Awake activates it,
 * adds three icon views and a popup view. Start calls popupLoadAd, and OnDisable calls iconStopAd.
 * OnGUI draws two buttons that call start and removeIconAd.
 */
using UnityEngine;

public class GameFeatObserver : MonoBehaviour {

	private void Awake () {
		int WIDTH = 57;
		int HEIGHT = 57;
		int SPACING = 70;
		GFUnityPulugin.activate("????????????ID");

		GFUnityPulugin.initGFIconController();
		// The icons sit in one row at y 30, each 57 by 57, with left edges 70 apart: x = 30, 100
		// and 170.
		GFUnityPulugin.addIconView(0*SPACING+30, 30, WIDTH, HEIGHT);
		GFUnityPulugin.addIconView(1*SPACING+30, 30, WIDTH, HEIGHT);
		GFUnityPulugin.addIconView(2*SPACING+30, 30, WIDTH, HEIGHT);
		GFUnityPulugin.iconLoadAd("????????????ID");

		GFUnityPulugin.initGFPopupView();
		GFUnityPulugin.setPopupAdSchedule(1);
	}

	// Use this for initialization
	private void Start () {
		GFUnityPulugin.popupLoadAd("????????????ID");
	}

	private void OnDisable () {
		GFUnityPulugin.iconStopAd();
	}

	private void didShowGameFeat (string msg) {
	}

	private void didCloseGameFeat (string msg) {
	}

	private void OnGUI() {
		if(GUI.Button (new Rect(10, 10, 400, 100), "GAME FEAT"))
		{
			loadGF();
		}
		if(GUI.Button (new Rect(10, 110, 400, 100), "remove icon"))
		{
			removeIconAd();
		}
	}

	private void loadGF()
	{
		GFUnityPulugin.start("????????????ID");
	}

	private void removeIconAd()
	{
		GFUnityPulugin.removeIconAd();
	}
}
