// Stand-in for the Tapjoy offer-wall plug-in: no network. It connects at once, holds a tap-point
// balance that starts at 0 and that only a test's own call raises (EarnTapPointsForTest), reports
// and spends it, and opens and at once closes the offer wall (nothing to show). Callbacks are its
// static events, raised during the call that causes them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TapjoyPlugin : MonoBehaviour
{
#pragma warning disable 0067 // events the game listens to that nothing here raises
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action videoAdStarted;
	public static event Action videoAdFailed;
	public static event Action videoAdCompleted;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;

	private static bool connected;
	private static int tapPoints;
	private static int earnedNotReported;

	public static void EnableLogging(bool enable)
	{
	}

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags)
	{
		connected = true;
		if (connectCallSucceeded != null) connectCallSucceeded();
	}

	/// <summary>Reports the balance, then any points earned since the last report.</summary>
	public static void GetTapPoints()
	{
		if (!connected) {
			if (getTapPointsFailed != null) getTapPointsFailed();
			return;
		}
		if (getTapPointsSucceeded != null) getTapPointsSucceeded(tapPoints);
		int earned = earnedNotReported;
		earnedNotReported = 0;
		if (earned > 0 && tapPointsEarned != null) tapPointsEarned(earned);
	}

	public static void SpendTapPoints(int points)
	{
		if (!connected || points <= 0 || points > tapPoints) {
			if (spendTapPointsFailed != null) spendTapPointsFailed();
			return;
		}
		tapPoints -= points;
		if (spendTapPointsSucceeded != null) spendTapPointsSucceeded(tapPoints);
	}

	public static void ShowDefaultEarnedCurrencyAlert()
	{
		Debug.Log("Tapjoy earned currency alert (nothing shown)");
	}

	public static void ShowOffers()
	{
		if (!connected) return;
		if (viewOpened != null) viewOpened(TapjoyViewType.OFFERWALL);
		if (viewClosed != null) viewClosed(TapjoyViewType.OFFERWALL);
	}

	/// <summary>Test only: the balance now.</summary>
	public static int TapPointsForTest
	{
		get { return tapPoints; }
	}

	/// <summary>Test only: earns points, reported at the next GetTapPoints.</summary>
	public static void EarnTapPointsForTest(int points)
	{
		tapPoints += points;
		earnedNotReported += points;
	}

	/// <summary>Test only: plays a video ad, which then completes or fails.</summary>
	public static void PlayVideoForTest(bool completes)
	{
		if (videoAdStarted != null) videoAdStarted();
		if (completes) {
			if (videoAdCompleted != null) videoAdCompleted();
		} else {
			if (videoAdFailed != null) videoAdFailed();
		}
	}

	/// <summary>Test only: back to not connected with a balance of 0.</summary>
	public static void ResetForTest()
	{
		connected = false;
		tapPoints = 0;
		earnedNotReported = 0;
	}
}

/// <summary>An offer-wall event; the game only names the type (in ITapjoyEvent).</summary>
public class TapjoyEvent
{
}
