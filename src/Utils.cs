/*
 * Collects static helpers for localization, hierarchy search, component lookup or creation, prefab
 * loading, and mapping tk2d camera rectangles to screen pixels. The static constructor switches
 * LanguageManager to the system language, when supported, before any helper first runs, so
 * Translate already sees that language.
 */
using UnityEngine;

public class Utils : MonoBehaviour
{
	static Utils()
	{
		SetupLanguageManager();
	}

	public static bool HasChild(GameObject parent, GameObject childToSearch)
	{
		foreach (Transform child in parent.transform)
		{
			// Searches depth-first over all descendants; the parent itself never counts as a
			// match.
			if (child.gameObject.Equals(childToSearch) || HasChild(child.gameObject, childToSearch))
			{
				return true;
			}
		}

		return false;
	}

	static void SetupLanguageManager()
	{
		var manager = LanguageManager.Instance;
		var lang = manager.GetSystemLanguage();
		if (manager.IsLanguageSupported(lang)) manager.ChangeLanguage(lang);
	}

	public static bool IsLanguageJa()
	{
		var manager = LanguageManager.Instance;
		var lang = manager.GetSystemLanguage();
		// Checks the device's system language, not the language LanguageManager is currently set
		// to.
		return "ja".Equals(lang);
	}

	public static string Translate(string key, string defaultValue)
	{
		var manager = LanguageManager.Instance;
		var val = manager.GetTextValue(key);
		if (val != null && val.Length > 0) {
			// Turns escaped backslash-n sequences from the text table into real line breaks; a
			// null or empty value falls through to the warning and the default.
			return val.Replace("\\n", "\n");
		}

		Debug.LogWarning("No Translation [" + manager.GetSystemLanguage() + "]: " + key);
		return defaultValue;
	}

	public static string Translate(string key)
	{
		return Translate(key, key);
	}

	public static Rect ConvertRectToScreenRect(Rect rect)
	{
		var camera = Camera.main.GetComponent<tk2dCamera>();
		var margin = new Vector2(Mathf.Abs(camera.ScreenExtents.x), Mathf.Abs(camera.ScreenExtents.y));
		Debug.Log("margin: " + margin);

		Debug.Log("Screen width: " + TQPlugin.ScreenWidth() + ", height:" + TQPlugin.ScreenHeight());
		Debug.Log("Camera : " + camera.forceResolution.x + ", height:" + camera.forceResolution.y);
		// Takes the smaller scale so the fixed camera resolution fits the screen; 960x640 on
		// 1920x1080 gives min(2, 1.6875) = 1.6875.
		var ratio = Mathf.Min(TQPlugin.ScreenWidth() / camera.forceResolution.x, TQPlugin.ScreenHeight() / camera.forceResolution.y);
		Debug.Log("ratio: " + ratio);

		var sRectWidth = (int)(rect.width * ratio);
		var sRectHeight = (int)(rect.height * ratio);
		var sRectX = (int)((rect.x + margin.x) * ratio);
		// Flips the Y axis so the result is measured from the top of the screen. A 100x50 rect at
		// (0,0) with zero margin on a 1080-high screen becomes height 84 at y = 1080 - 0 - 84 =
		// 996.
		var sRectY = (int)(TQPlugin.ScreenHeight() - (rect.y + margin.y) * ratio - sRectHeight);
		
		var sRect = new Rect(sRectX, sRectY, sRectWidth, sRectHeight);
		Debug.Log("rect: " + rect + " -> " + sRect);
		return sRect;
	}

	public static T FindInstanceOfType<T>() where T : MonoBehaviour
	{
		return (T)GameObject.FindObjectOfType(typeof(T));
	}

	public static T FindToGenerate<T>() where T : MonoBehaviour
	{
		var type = typeof(T);
		Debug.Log("FindToGenerate:" + type);
		var instance = FindInstanceOfType<T>();
		// Reuses an instance already in the scene; otherwise it creates a GameObject named after
		// the type and adds the component.
		if (instance != null) return instance;
		var gameObject = new GameObject(type.Name);
		return (T)gameObject.AddComponent(type);
	}

	public static T InstantiateFromResource<T>() where T : MonoBehaviour
	{
		return InstantiateFromResource<T>(typeof(T).Name);
	}

	public static T InstantiateFromResource<T>(string resourcePath) where T : MonoBehaviour
	{
		var obj = Resources.Load(resourcePath);
		if (obj == null) {
			Debug.LogError("Prefab Not Found:" + resourcePath);
			return null;
		}

		var gameObject = Instantiate(obj) as GameObject;
		if (gameObject == null) {
			Debug.LogError("Failed to Instantiate Prefab:" + resourcePath);
			return null;
		}

		var ret = gameObject.GetComponent<T>();
		if (ret == null) {
			Debug.LogError("Component Not Found:" + resourcePath);
			return null;
		}

		return ret;
	}

}
