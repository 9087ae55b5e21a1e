/*
 * Wraps iTween calls as coroutines: one hidden component tags each tween with a unique name and a
 * completion callback, then waits frame by frame until iTween reports that name finished. The
 * runningNames list is the state shared between DoRun, which adds a name, and OnComplete, which
 * removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * iTweenにコルーチン形式でアクセス可能にするためのスクリプト
 * 
 * Usage:
 * iTweenの呼び出しの直近でcallbackを処理するパターン
 * 		yield return StartCoroutine( 
 *			iTweenCoroutinizer.Run(
 * 				new Hashtable(){
 * 					{"x", 100},
 * 					{"easeType", iTween.EaseType.easeInOutExpo},
 * 					{"time", 1.0f},
 *				},
 *				delegate( Hashtable hashtable){
 *					iTween.MoveTo(gameObject, hashtable);
 *				}
 * 			)
 *		);
 */
public class iTweenCoroutinizer : MonoBehaviour
{
	private static iTweenCoroutinizer instance;

	private List<string> runningNames;

	void Awake()
	{
		if (instance != null) {
			Debug.LogError("Already Exists!");
			Destroy(gameObject);
			return;
		}
		runningNames = new List<string>();
		instance = this;
	}
	
	void OnDestroy()
	{
		if(instance == this) instance = null;
	}

	static iTweenCoroutinizer Instance()
	{
		if (instance == null) {
			var name = typeof(iTweenCoroutinizer).Name;
			var gameObject = new GameObject(name);
			// Adding the component on this new active object runs Awake at once, which sets
			// instance, so the return below has a value.
			gameObject.AddComponent(name);
		}
		return instance;
	}

	public static IEnumerator Run(string tweenName, Hashtable options, System.Action<Hashtable> action)
	{
		var self = Instance();
		yield return self.StartCoroutine( self.DoRun(tweenName, options, action));
	}

	public static IEnumerator Run(Hashtable options, System.Action<Hashtable> action)
	{
		var self = Instance();
		
		string tweenName;
		do {
			// Keeps generating until the GUID is not already in use.
			tweenName = System.Guid.NewGuid().ToString();
		} while(self.runningNames.Contains(tweenName));

		yield return self.StartCoroutine(
			Run(tweenName, options, action)
		);
	}

	IEnumerator DoRun(string tweenName, Hashtable options, System.Action<Hashtable> action)
	{
		if (runningNames.Contains(tweenName)) {
			Debug.LogError("Same Name Exists: " + tweenName);
			yield break;
		}

		// Hashtable.Add throws if a key already exists, so the caller's options must not contain
		// these four keys and cannot be reused for a second run.
		options.Add("name", tweenName);
		options.Add("oncompletetarget", gameObject);
		options.Add("oncomplete", "OnComplete");
		options.Add("oncompleteparams", tweenName);

		runningNames.Add(tweenName);

		action(options);

		while(runningNames.IndexOf(tweenName) != -1) {
			yield return null;
		}
	}

	void OnComplete(string tweenName)
	{
		runningNames.Remove(tweenName);
	}

}
