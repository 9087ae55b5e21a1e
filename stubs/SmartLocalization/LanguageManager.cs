// Stand-in for the Smart Localization language manager: texts come from plain "key=value" files,
// one per language, in <output>/Resources/Localization/<code>.txt ("#" starts a comment line; a
// literal "\n" in a value stays as written). English is loaded first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public class LanguageManager
{
	private static LanguageManager instance;
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	public static LanguageManager Instance
	{
		get {
			if (instance == null) {
				instance = new LanguageManager();
				instance.ChangeLanguage("en");
			}
			return instance;
		}
	}

	/// <summary>The two-letter code of the system's UI language; "en" for the invariant culture.</summary>
	public string GetSystemLanguage()
	{
		var culture = CultureInfo.CurrentUICulture;
		if (culture.Equals(CultureInfo.InvariantCulture)) return "en";
		return culture.TwoLetterISOLanguageName;
	}

	public bool IsLanguageSupported(string languageCode)
	{
		return File.Exists(FilePath(languageCode));
	}

	/// <summary>Loads the language's file; an unsupported code keeps the current texts.</summary>
	public void ChangeLanguage(string languageCode)
	{
		if (!IsLanguageSupported(languageCode)) return;
		var loaded = new Dictionary<string, string>();
		foreach (var line in File.ReadAllLines(FilePath(languageCode))) {
			if (line.Length == 0 || line.StartsWith("#")) continue;
			int eq = line.IndexOf('=');
			if (eq > 0) loaded[line.Substring(0, eq)] = line.Substring(eq + 1);
		}
		texts = loaded;
	}

	/// <summary>The text for the key, or null when the key is absent.</summary>
	public string GetTextValue(string key)
	{
		string value;
		return key != null && texts.TryGetValue(key, out value) ? value : null;
	}

	private static string FilePath(string languageCode)
	{
		return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".txt");
	}
}
