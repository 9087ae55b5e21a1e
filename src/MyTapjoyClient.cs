/*
 * A persistent singleton that connects to Tapjoy in Awake and turns earned tap points into gems.
 * When points are earned, it stores the amount in _spentPoints, shows an alert and asks Tapjoy to
 * spend them. When the spend succeeds, it grants that many gems and resets the count. It refreshes
 * the tap-point balance at startup, on resume, after a video ad completes and when a Tapjoy view
 * opens or closes. Handlers are attached in Awake and detached in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyTapjoyClient : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If Instance is read before any Awake has run, it falls back to
    /// Utils.FindToGenerate.
    /// </summary>
    private static MyTapjoyClient _instance;
    /// <summary>
    /// This holds the amount of the pending spend. Zero means no spend is pending.
    /// </summary>
    private int _spentPoints = 0;

    /// <summary>
    /// The app ID and secret key are picked per store through TQPlugin.IsOnAmazon.
    /// </summary>
    private static string AppId()
    {
        if (!TQPlugin.IsOnAmazon()) {
            return "YOUR_TAPJOY_APP_ID";
        } else {
            return "YOUR_AMAZON_TAPJOY_APP_ID";
        }
    }

    private static string SecretKey()
    {
        if (!TQPlugin.IsOnAmazon()) {
            return "YOUR_TAPJOY_SECRET_KEY";
        } else {
            return "YOUR_AMAZON_TAPJOY_SECRET_KEY";
        }
    }

    public static MyTapjoyClient Instance
    {
        get {
            if(_instance == null) {
                Debug.LogWarning("MyTapjoyClient Not Found");
                _instance = Utils.FindToGenerate<MyTapjoyClient>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        
        _instance = this;
        _spentPoints = 0;
        
        // Handlers are attached before the connect request so its success or failure callbacks
        // reach this object.
        AddHandlers();
        
        TapjoyPlugin.EnableLogging(Debug.isDebugBuild);
        Dictionary<string, string> flags = new Dictionary<string, string>();
        TapjoyPlugin.RequestTapjoyConnect(AppId(), SecretKey(), flags);
        
        ReloadTapPoints();
    }
    
    void OnDestroy()
    {
        RemoveHandlers();
    }

    /// <summary>
    /// The balance is refreshed only on resume, when isPaused is false.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if (!isPaused) {
            ReloadTapPoints();
        }
    }

    /// <summary>
    /// Refreshes are skipped while the quest scene is loaded, so the balance waits for the next
    /// trigger outside a quest.
    /// </summary>
    void ReloadTapPoints()
    {
        if (LoadSceneManager.IsQuestSceneLoaded()) {
            Debug.LogWarning("Not reload tap points in quest");
            return;
        }
        
        TapjoyPlugin.GetTapPoints();
    }
    
    void AddHandlers()
    {
        TapjoyPlugin.connectCallSucceeded += OnConnectCallSucceeded;
        TapjoyPlugin.connectCallFailed += OnConnectCallFailed;
        
        TapjoyPlugin.getTapPointsSucceeded += OnGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed += OnGetTapPointsFailed;

        TapjoyPlugin.spendTapPointsSucceeded += OnSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed += OnSpendTapPointsFailed;
        
        TapjoyPlugin.tapPointsEarned += OnTapPointsEarned;

        TapjoyPlugin.videoAdStarted += OnVideoAdStarted;
        TapjoyPlugin.videoAdFailed += OnVideoAdFailed;
        TapjoyPlugin.videoAdCompleted += OnVideoAdCompleted;
        
        TapjoyPlugin.viewOpened += OnViewOpened;
        TapjoyPlugin.viewClosed += OnViewClosed;
    }
    
    void RemoveHandlers()
    {
        TapjoyPlugin.connectCallSucceeded -= OnConnectCallSucceeded;
        TapjoyPlugin.connectCallFailed -= OnConnectCallFailed;
        
        TapjoyPlugin.getTapPointsSucceeded -= OnGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed -= OnGetTapPointsFailed;
        
        TapjoyPlugin.spendTapPointsSucceeded -= OnSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed -= OnSpendTapPointsFailed;

        TapjoyPlugin.tapPointsEarned -= OnTapPointsEarned;

        TapjoyPlugin.videoAdStarted -= OnVideoAdStarted;
        TapjoyPlugin.videoAdFailed -= OnVideoAdFailed;
        TapjoyPlugin.videoAdCompleted -= OnVideoAdCompleted;

        TapjoyPlugin.viewOpened -= OnViewOpened;
        TapjoyPlugin.viewClosed -= OnViewClosed;
    }
    
    void OnConnectCallSucceeded()
    {
        Debug.Log("OnConnectCallSucceeded");
    }
    void OnConnectCallFailed()
    {
        Debug.Log("OnConnectCallFailed");
    }
    
    void OnGetTapPointsSucceeded(int points)
    {
        Debug.Log("OnGetTapPointsSucceeded:" + points);
    }
    void OnGetTapPointsFailed()
    {
        Debug.Log("OnGetTapPointsFailed");
    }
    
    void OnSpendTapPointsSucceeded(int leftPoints)
    {
        Debug.Log("OnSpendTapPointsSucceeded: (leftPoints:" + leftPoints + ")");
        // A spend success with nothing pending (_spentPoints 0) grants no gems.
        if (_spentPoints <= 0) {
            Debug.LogError("Invalid Spent Points: " + _spentPoints);
            return;
        }
        
        // For example, earning 5 points sets _spentPoints to 5 and calls SpendTapPoints(5). On
        // success, 5 gems are added here and the count returns to 0.
        GameData.Instance.AddGemsFromTapjoy(_spentPoints);
        _spentPoints = 0;
        
        StartCoroutine(AudioManager.PlayClip("purchaseTreasure", false));
    }
    void OnSpendTapPointsFailed()
    {
        Debug.Log("OnSpendTapPointsFailed");
    }
    
    /// <summary>
    /// Zero or negative amounts are logged and ignored, so they never start a spend.
    /// </summary>
    void OnTapPointsEarned(int points)
    {
        Debug.Log("OnTapPointsEarned: " + points);
        if (points <= 0) {
            Debug.LogError("Invalid Points: " + points);
            return;
        }
        
        // 메인화면일 때는 알람창 오픈
        if (LoadSceneManager.IsMainSceneLoaded()) {
            MainUIManager.Instance().ShowMessageAlertView(Utils.Translate("Congratulations"), 
                                                          string.Format(Utils.Translate("GotGemsFormat"), points));
        } else {
            TapjoyPlugin.ShowDefaultEarnedCurrencyAlert();
        }

        // The amount is stored before the spend request because the success callback only reports
        // the points left, not how many were spent.
        _spentPoints = points;

        TapjoyPlugin.SpendTapPoints(points);
    }
    
    /// <summary>
    /// Background music is paused for the video and resumes on either failure or completion.
    /// </summary>
    void OnVideoAdStarted()
    {
        Debug.Log("OnVideoAdStarted");
        AudioManager.PauseBGM();
    }
    void OnVideoAdFailed()
    {
        Debug.Log("OnVideoAdFailed");
        AudioManager.PlayBGM();
    }
    void OnVideoAdCompleted()
    {
        Debug.Log("OnVideoAdCompleted");
        AudioManager.PlayBGM();
        
        ReloadTapPoints();
    }
    
    void OnViewOpened(TapjoyViewType viewType)
    {
        Debug.Log("OnViewOpened:" + viewType);

        ReloadTapPoints();
    }
    void OnViewClosed(TapjoyViewType viewType)
    {
        Debug.Log("OnViewClosed:" + viewType);

        ReloadTapPoints();
    }
    
    public void ShowOffers()
    {
        TapjoyPlugin.ShowOffers();
    }
}
