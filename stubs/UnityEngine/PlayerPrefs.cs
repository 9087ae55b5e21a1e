// Stand-in for the engine's PlayerPrefs: string and int values by key, kept as JSON in prefs.json
// under a folder (GAME_SAVE_DIR, else ~/.local/share/game-save; EngineHost.SetSaveFolder points it
// elsewhere). Loaded at first access, written at each Set and Delete.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {

public static class PlayerPrefs {
	class Store {
		public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
	}

	internal static string Folder = DefaultFolder();
	static Store store;

	static string DefaultFolder() {
		var env = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
		if (!string.IsNullOrEmpty(env)) return env;
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-save");
	}

	static string FilePath { get { return Path.Combine(Folder, "prefs.json"); } }

	// Points the store at another folder; it is read again at the next access.
	internal static void SetFolder(string folder) {
		Folder = folder;
		store = null;
	}

	static Store Data {
		get {
			if (store != null) return store;
			store = new Store();
			try {
				if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store();
			} catch (Exception e) {
				Debug.LogWarning("PlayerPrefs: unreadable " + FilePath + ": " + e.Message);
			}
			return store;
		}
	}

	private static void Save() {
		var data = Data;
		Directory.CreateDirectory(Folder);
		var tmp = FilePath + ".tmp";
		File.WriteAllText(tmp, JsonSerializer.Serialize(data));
		File.Move(tmp, FilePath, true);
	}

	public static bool HasKey(string key) { return Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key); }
	public static string GetString(string key) { return GetString(key, ""); }
	public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
	public static int GetInt(string key) { return GetInt(key, 0); }
	public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }

	public static void SetString(string key, string value) {
		Data.ints.Remove(key);
		Data.strings[key] = value;
		Save();
	}

	public static void SetInt(string key, int value) {
		Data.strings.Remove(key);
		Data.ints[key] = value;
		Save();
	}

	public static void DeleteKey(string key) {
		Data.strings.Remove(key);
		Data.ints.Remove(key);
		Save();
	}
}

}
