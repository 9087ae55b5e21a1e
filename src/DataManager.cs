/*
 * Keeps one lazily created wrapper around ES2 that stores every value as a tag inside a single
 * encrypted PlayerPrefs entry named by FileName. Every save, load and existence check builds its
 * identifier through Identifier and uses the one shared settings object. The load methods return
 * the caller's default when the tag is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataManager
{
    private static DataManager instance;
    
    private readonly ES2Settings settings;
    private readonly string FileName = "._d";
    
    /// <summary>
    /// This constructor is private by default, so instances come only from Instance(), which
    /// creates one on the first call and reuses it afterwards.
    /// </summary>
    DataManager()
    {
        settings = new ES2Settings();
        settings.saveLocation = ES2.SaveLocation.PlayerPrefs;
        settings.encrypt = true;
        settings.encryptionPassword = "YOUR_ENCRYPTION_PASSWORD";
    }

    public static DataManager Instance()
    {
        if (instance == null) {
            instance = new DataManager();
        }

        return instance;
    }
    
    /// <summary>
    /// For example, key "gems" gives "._d?tag=gems", so every key lives in the same stored entry.
    /// </summary>
    private string Identifier(string key)
    {
        return FileName + "?tag=" + key;
    }

    public bool Exists(string key)
    {
        return ES2.Exists(Identifier(key), settings);
    }

    public void Save<T>(T data, string key)
    {
        ES2.Save(data, Identifier(key), settings);
    }

    public void SaveList<T>(List<T> list, string key)
    {
        ES2.Save(list, Identifier(key), settings);
    }

    public void SaveDictionary<T, K>(Dictionary<T, K> dict, string key)
    {
        ES2.Save(dict, Identifier(key), settings);        
    }

    /// <summary>
    /// Exists is checked first, so a missing tag returns defaultValue as passed and never reaches
    /// ES2.Load.
    /// </summary>
    public T Load<T>(string key, T defaultValue)
    {
        if (Exists(key)) {
            return ES2.Load<T>(Identifier(key), settings);
        } else {
            return defaultValue;
        }
    }


    public List<T> LoadList<T>(string key, List<T> defaultValue)
    {
        if (Exists(key)) {
            return ES2.LoadList<T>(Identifier(key), settings);
        } else {
            return defaultValue;
        }
    }

    public Dictionary<T, K> LoadDictionary<T, K>(string key, Dictionary<T, K> defaultValue)
    {
        if (Exists(key)) {
            return ES2.LoadDictionary<T, K>(Identifier(key), settings);
       } else {
            return defaultValue;
        }
    }

    /// <summary>
    /// This deletes the whole entry and with it every tagged value. It logs an error and returns
    /// false when nothing is stored.
    /// </summary>
    public bool DeleteFile()
    {
        if (!ES2.Exists(FileName, settings)) {
            Debug.LogError("File Not Found: " + FileName);
            return false;
        }
        
        ES2.Delete(FileName, settings);
        return true;
    }

}
