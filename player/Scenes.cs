// The console player's scenes: registers each scene's builder and the resources the scripts load.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("01_Title", Title);
		EngineHost.RegisterScene("02_Main", Main);
		EngineHost.RegisterScene("03_Quest", Quest);
		EngineHost.RegisterScene("04_Ending", Ending);
		EngineHost.RegisterScene("99_Loading", Loading);
		EngineHost.RegisterResource("SpriteCollectionManager", SpriteCollections().gameObject);
	}

	static SpriteCollectionManager SpriteCollections()
	{
		var manager = Kit.Prefab<SpriteCollectionManager>("SpriteCollectionManager");
		string[] names = { "MonsterSprites_01_Introduction", "MonsterSprites_02_Expert", "MonsterSprites_03_Master", "MonsterSprites_04_Legend" };
		manager.collections = new tk2dSpriteCollection[names.Length];
		for (int i = 0; i < names.Length; i++) {
			var collection = new GameObject(names[i]);
			collection.transform.parent = manager.transform;
			manager.collections[i] = collection.AddComponent<tk2dSpriteCollection>();
		}
		return manager;
	}

	/// <summary>The scene's camera, tagged MainCamera, with the toolkit's camera on it.</summary>
	static Camera MainCamera()
	{
		var camera = Kit.Make<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.gameObject.AddComponent<tk2dCamera>();
		return camera;
	}

	/// <summary>The scene's audio manager: music on a looping source, and the effects it plays.</summary>
	static AudioManager Audio(params string[] clipNames)
	{
		var audio = Kit.Make<AudioManager>("AudioManager");
		audio.bgmAudioSource.clip = EngineHost.NewClip("bgm", 60);
		audio.bgmAudioSource.loop = true;
		audio.seAudioSourcePrefab.AddComponent<AudioSource>();
		audio.clipNames = clipNames;
		audio.clips = Kit.Clips(clipNames);
		audio.loopableClipNames = new string[0];
		audio.loopableAudioSources = new LoopableAudioSource[0];
		return audio;
	}

	static void Title()
	{
		Kit.NewScene();
		MainCamera();
		Audio("buttonStartGame");
		Kit.Make<LoadSceneManager>("LoadSceneManager");
		var title = Kit.Make<TitleController>("TitleController");
		title.subtitles = new GameObject[1];
		Kit.Fill(title);
		Label(title.subtitles[0].AddComponent<tk2dTextMesh>(), "Label.TapToStart");
	}

	/// <summary>A label whose text comes from the language file, as the scenes' labels do.</summary>
	static void Label(tk2dTextMesh textMesh, string key)
	{
		var label = textMesh.gameObject.AddComponent<LocalizeTextMesh>();
		label.key = key;
		label.scaleLanguages = new string[0];
		label.scales = new float[0];
	}

	/// <summary>A fixed text under parent (a view, an alert or a button), from the language file.</summary>
	static void Label(GameObject parent, string key)
	{
		Label(Kit.Part<tk2dTextMesh>("label", parent), key);
	}

	static void Loading()
	{
		Kit.NewScene();
		MainCamera();
		Kit.Make<LoadSceneManager>("LoadSceneManager");
	}
}
