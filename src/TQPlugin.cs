using UnityEngine;
using System.Runtime.InteropServices;

public class TQPlugin : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern void _Setup();
    
    [DllImport("__Internal")]
    private static extern bool _ScheduleLocalNotification(string message, string buttonTitle, int secondsFromNow);
    
    [DllImport("__Internal")]
    private static extern void _CancelAllLocalNotifications();
    
    [DllImport("__Internal")]
    private static extern void _ToggleAdBanner(bool toShow);
    
    [DllImport("__Internal")]
    private static extern bool _ShareText(string text);
    
    [DllImport("__Internal")]
    private static extern float _ScreenWidth();
    
    [DllImport("__Internal")]
    private static extern float _ScreenHeight();
    
    [DllImport("__Internal")]
    private static extern void _SetupLobi(string _accountBaseName);
    
    [DllImport("__Internal")]
    private static extern void _PresentLobiChatRoom(string _groupId);

    private static readonly string GAME_FEAT_MEDIA_ID = "YOUR_GAMEFEAT_MEDIA_ID";
    private static readonly string LOBI_CLIENT_ID = "YOUR_LOBI_CLIENT_ID";
    private static readonly string LOBI_GROUP_ID = "2vin";

#if UNITY_ANDROID
    private static AndroidJavaClass AndroidPluginClass()
    {
        return new AndroidJavaClass("com.galrinor.touchquest.TQAndroidPlugin");
    }
#endif

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    
    void Start()
    {
        Setup();
    }

    private static void Setup()
    {
        Debug.Log("Setup TQPlugin");
    }
    
    /// <summary>
    /// Schedules the local notification.
    /// Note: message is shown after secondsFromNow except buttonTitle is nil
    /// </summary>
    /// <returns>Success or fail to schedule</returns>
    /// <param name="message">Message</param>
    /// <param name="buttonTitle">Button title if button is not set</param>
    /// <param name="secondsFromNow">Seconds from now</param>
    public static bool ScheduleLocalNotification(string message, string buttonTitle, int secondsFromNow)
    {
        Debug.Log("Local Notification:" + message + ", " + buttonTitle + ", " + secondsFromNow);
#if UNITY_IPHONE
		return _ScheduleLocalNotification(message, buttonTitle, secondsFromNow);
#elif UNITY_ANDROID
        return AndroidPluginClass().CallStatic<bool>("scheduleLocalNotification", message, buttonTitle, secondsFromNow);
#else
        return false;
#endif
    }
    
    public static void CancelAllLocalNotifications()
    {
        #if UNITY_IPHONE
        _CancelAllLocalNotifications();
        #elif UNITY_ANDROID
        AndroidPluginClass().CallStatic("cancelAllLocalNotifications");
        #endif
    }
    
    public static void ToggleAdBanner(bool toShow)
    {
        Debug.Log("ToggleAdBanner:" + toShow);
        
        #if UNITY_IPHONE
        _ToggleAdBanner(toShow);
        #elif UNITY_ANDROID
        AndroidPluginClass().CallStatic("toggleAdBanner", toShow);
        #endif
    }
    
    public static bool ShareText(string text)
    {
        Debug.Log("ShareText:" + text);
#if UNITY_IPHONE
        return _ShareText(text);
#elif UNITY_ANDROID
        return AndroidPluginClass().CallStatic<bool>("shareText", text);
#else
        return false;
#endif
    }

    public static float ScreenWidth()
    {
#if UNITY_IPHONE
        return _ScreenWidth();
#elif UNITY_ANDROID
        return AndroidPluginClass().CallStatic<int>("screenWidth");
#else
        return 0;
#endif
    }

    public static float ScreenHeight()
    {
#if UNITY_IPHONE
        return _ScreenHeight();
#elif UNITY_ANDROID
        return AndroidPluginClass().CallStatic<int>("screenHeight");
#else
        return 0;
#endif
    }

    public static void SetupGameFeatAd()
    {
#if UNITY_IPHONE || UNITY_ANDROID
        if (!IsOnAmazon()) {
            GFUnityPulugin.activate(GAME_FEAT_MEDIA_ID);
        }
#endif
    }
    
    public static void AddGameFeatIconAds(Rect[] rects)
    {
#if UNITY_IPHONE || UNITY_ANDROID
        if (!IsOnAmazon()) {
            GFUnityPulugin.initGFIconController();
            GFUnityPulugin.setIconAppNameColor(0f, 0f, 0f);
            foreach (Rect rect in rects) {
                GFUnityPulugin.addIconView((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
            }
            GFUnityPulugin.iconLoadAd(GAME_FEAT_MEDIA_ID);
        }
#endif
    }

    public static void StopToRemoveGameFeatIconAd()
    {
#if UNITY_IPHONE || UNITY_ANDROID
        if (!IsOnAmazon()) {
            GFUnityPulugin.iconStopAd();
            GFUnityPulugin.removeIconAd();
        }
#endif
    }
    
    public static void PresentGameFeatFullScreenAd()
    {
#if UNITY_IPHONE || UNITY_ANDROID
        if (!IsOnAmazon()) {
            GFUnityPulugin.start(GAME_FEAT_MEDIA_ID);
        }
#endif
    }

    public static void SetupLobi(string accountBaseName)
    {
        Debug.Log("SetupLobi:" + accountBaseName);
#if UNITY_IPHONE
        _SetupLobi(accountBaseName);
#elif UNITY_ANDROID
        AndroidPluginClass().CallStatic("setupLobi", accountBaseName);
#endif
    }
    
    public static void PresentLobiChatRoom()
    {
        Debug.Log("PresentLobiChatRoom");
#if UNITY_IPHONE
        _PresentLobiChatRoom(LOBI_GROUP_ID);
#elif UNITY_ANDROID
        AndroidPluginClass().CallStatic("presentLobiChatRoom", LOBI_GROUP_ID);
#endif
    }
    
    public static string StoreUrlOfApp()
    {
        #if UNITY_ANDROID
        return AndroidPluginClass().CallStatic<string>("storeUrlOfApp", MyApplication.BundleIdentifier);
        #endif
        
        return null;
    }
    
    public static bool IsOnAmazon()
    {
#if UNITY_ANDROID
        return AndroidPluginClass().CallStatic<bool>("isOnAmazon");
#else
        return false;
#endif
    }
}
