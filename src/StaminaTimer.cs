/*
 * Keeps the stamina clock running for the app's lifetime. A coroutine adds one second every
 * second. Pausing or quitting saves the pause time, and resuming credits the offline seconds.
 */
using UnityEngine;
using System.Collections;

public class StaminaTimer : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		StartCoroutine(CountUp());
		CheckOfflineTime();
	}

   private void OnApplicationPause(bool isPaused)
   {
	   Debug.Log("Stamina OnApplicationPause:" + isPaused);
	   if (isPaused) {
	   		SaveTimer();
		} else {
			CheckOfflineTime();
		}
   }
   
	private void OnApplicationQuit()
	{
		Debug.Log("Stamina OnApplicationQuit");
		SaveTimer();
	}
	
	private IEnumerator CountUp()
	{
		while(true) {
			GameData.Instance.CountUpStaminaTime();
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	private void CheckOfflineTime()
	{
		GameData.Instance.AddOfflineSecondsToStaminaTime();
		TQPlugin.CancelAllLocalNotifications();
	}
	
	private void SaveTimer()
	{
		GameData.Instance.SaveCurrentDateTime();
		
		// Earlier notifications are cancelled first, so only one full-stamina reminder stays
		// pending.
		TQPlugin.CancelAllLocalNotifications();
		if (GameData.Instance.useStaminaNotification) {
			int seconds = GameData.Instance.LeftSecondsToFullStamina();
			if (seconds > 0) {
				TQPlugin.ScheduleLocalNotification(Utils.Translate("Notification.StaminaFull"), null, seconds);
			}
		}
	}
}
