/*
 * Switches scenes through an intermediate loading scene. Each static Load call stores the target
 * name in a static field and loads 99_Loading. The LoadSceneManager placed in that scene reads and
 * clears the name in Start, then loads the target asynchronously with activation held back.
 * Meanwhile it stretches a sprite bar up to 600 units wide.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneManager : MonoBehaviour
{
	private static string sceneNameToLoad;
	
	private static readonly string SCENE_NAME_MAIN = "02_Main";
	private static readonly string SCENE_NAME_QUEST = "03_Quest";
	
	public tk2dSlicedSprite loadingBarSprite;
	private static float LoadingBarWidth = 600;
	
	// LoadTitleScene()が呼ばれた場合に実行する
	public static void LoadTitleScene()
	{
		LoadScene("01_Title");
	}

	// LoadMainScene()が呼ばれた場合に実行する
	public static void LoadMainScene()
	{
		LoadScene(SCENE_NAME_MAIN);
	}
	  
	// LoadQuestScene()が呼ばれた場合に実行する
	public static void LoadQuestScene()
	{
		QuestParameter questParameter = (QuestParameter)FindObjectOfType(typeof(QuestParameter));
		if (questParameter == null || questParameter.dungeon == null) {
			Debug.LogError("Parameter Not Found");
			return;
		}
		Debug.Log(questParameter.dungeon.name);
		LoadScene(SCENE_NAME_QUEST);
	}
	
	public static void LoadEndingScene()
	{
		LoadScene("04_Ending");
	}
	
	private static void LoadScene(string name)
	{
		sceneNameToLoad = name;
		Application.LoadLevel("99_Loading");
	}

	void Start()
	{
		if (sceneNameToLoad == null) {
			// A missing name is expected only in the first scene, index 0; anywhere else it is
			// logged as an error.
			if (Application.loadedLevel != 0) {
				Debug.LogError("No sceneNameToLoad");
			}
			return;
		}
		
		Debug.Log(sceneNameToLoad);
		string name = sceneNameToLoad;
		sceneNameToLoad = null;
		
		AsyncOperation async = Application.LoadLevelAsync(name);
		async.allowSceneActivation = false;
		StartCoroutine(UpdateLoadingBar(async));
	}
	
	private IEnumerator UpdateLoadingBar(AsyncOperation async)
	{
		// While activation is held, Unity's progress stops at 0.9. The loop ends there, the bar is
		// drawn full and the scene is allowed to activate.
		while (!async.isDone && async.progress < 0.9f) {
			DoUpdateLoadingBar(async.progress);
			yield return null;
		}
		
		DoUpdateLoadingBar(1.0f);
		async.allowSceneActivation = true;
	}
	
	private void DoUpdateLoadingBar(float progress)
	{
		loadingBarSprite.dimensions = new Vector2(LoadingBarWidth * progress, loadingBarSprite.dimensions.y);
	}

	public static bool IsMainSceneLoaded()
	{
		return SCENE_NAME_MAIN.Equals(Application.loadedLevelName);
	}
        
	public static bool IsQuestSceneLoaded()
	{
		return SCENE_NAME_QUEST.Equals(Application.loadedLevelName);
	}
}
