/*
 * Creates an application object that survives scene loads, gathers helper components under itself
 * and calls the TQPlugin setup methods. SetupUniRate fills a rating dialog's text.
 */
using UnityEngine;

public class MyApplication : MonoBehaviour
{
	public static readonly string AppName = "TouchQuest";
	public static readonly string AppVersion = "1.0";
	public static readonly string BundleIdentifier = "com.galrinor.touchquest";
	public static readonly string iOSAppId = "YOUR_IOS_APP_ID";
	public static readonly Vector2 GUI_SIZE = new Vector2(640, 960);

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
		
		// Parenting each object from Utils.FindToGenerate under this one makes it persist along
		// with this object.
		Utils.FindToGenerate<StaminaTimer>().transform.parent = this.transform;
		Utils.FindToGenerate<TQPlugin>().transform.parent = this.transform;
		Utils.FindToGenerate<BillingUtils>().transform.parent = this.transform;
		Utils.FindToGenerate<TapjoyPlugin>().transform.parent = this.transform;
		Utils.FindToGenerate<MyTapjoyClient>().transform.parent = this.transform;
		
		TQPlugin.SetupGameFeatAd();
		TQPlugin.SetupLobi(Utils.Translate("Hero"));
	}
	
	public void SetupUniRate(UniRate uniRate) {
		// The title is a translated format string with AppName inserted.
		uniRate.messageTitle = string.Format(Utils.Translate("RateTitleFormat"), AppName);
		uniRate.message = Utils.Translate("RateMessage");
		uniRate.rateButtonLabel = Utils.Translate("RateButton");
		uniRate.cancelButtonLabel = Utils.Translate("RateCancel");
		uniRate.remindButtonLabel = Utils.Translate("RateRemind");
	}
}
