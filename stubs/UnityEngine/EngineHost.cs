// The host side of the engine stand-in, which the console player and the tests drive: scene
// builders by name (their order of registration is the build index), frame steps, application
// pause and quit messages, prefabs, resources, the editor flag and the save folder.
using System;

namespace UnityEngine {

public static class EngineHost {
	// Raised with the scene name after each scene load.
	public static Action<string> SceneLoaded;

	public static bool IsEditor { get { return Application.isEditor; } set { Application.isEditor = value; } }

	public static void RegisterScene(string name, Action build) {
		if (!Engine.sceneNames.Contains(name)) Engine.sceneNames.Add(name);
		Engine.sceneBuilders[name] = build;
	}

	// At once: destroys the root objects not kept by DontDestroyOnLoad, builds the scene, awakes it.
	public static void LoadScene(string name) { Engine.SwitchScene(name); }

	// One frame: time advances by seconds * timeScale; Start (before the first Update), Update,
	// coroutines, LateUpdate, OnGUI; then end-of-frame destruction, background loads and a pending
	// scene switch. A switch requested outside a step (a tap) happens at the end of the next one.
	public static void Step(float seconds) { Engine.Step(seconds); }

	// Steps frames of the given length until that much time has passed.
	public static void Run(float seconds, float frame = 1f / 30) {
		for (double t = 0; t < seconds - 1e-6; t += frame) Engine.Step(frame);
	}

	// GUI.Button with that text answers true once, in the next frame's OnGUI.
	public static void PressButton(string text) { GUI.press = text; }

	public static void SendApplicationPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }
	public static void SendApplicationQuit() { Engine.Broadcast("OnApplicationQuit"); }

	// Runs build with awakening deferred: the objects and components it makes are awoken (Awake then
	// OnEnable, in the order added) after it returns, so it can wire their fields first.
	public static void Build(Action build) { Engine.Build(build); }

	// A prefab root: it and anything parented under it is never awoken, updated or found.
	// Instantiate makes live copies of it.
	public static GameObject NewPrefab(string name) {
		return new GameObject(name) { isPrefabRoot = true };
	}

	// The root objects in play (kept ones included, prefabs not), in the order they were made.
	public static GameObject[] Roots() {
		var roots = new System.Collections.Generic.List<GameObject>();
		foreach (var go in Engine.objects)
			if (!go.destroyed && go._transform._parent == null && !go.isPrefabRoot) roots.Add(go);
		return roots.ToArray();
	}

	public static void RegisterResource(string path, Object obj) { Engine.resources[path] = obj; }

	public static AudioClip NewClip(string name, float length) { return new AudioClip(name, length); }

	public static void SetSaveFolder(string folder) { PlayerPrefs.SetFolder(folder); }

	// For tests: destroys every object (kept ones too, OnDestroy sent to awoken ones), clears scenes,
	// resources and coroutines, time back to 0, timeScale 1, editor flag off, Random seeded with 0,
	// the device stand-in's notifications, banner and chat calls cleared, no button press asked.
	public static void Reset() { Engine.Reset(); }
}

}
