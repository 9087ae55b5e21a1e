// Stand-in for the Easy Save 2 save library: identifiers "file?tag=key"; all tags of one file live
// in one PlayerPrefs entry (key = file name) as a JSON object, AES-encrypted and stored in base64
// when the settings ask for encryption.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps each save file as one PlayerPrefs entry, named after the file part of "file?tag=key", that
/// holds a JSON object with one property per tag; Save reads the whole entry, sets its tag and
/// writes it back. With encrypt set, the entry is base64 of a fresh IV followed by AES-CBC cipher
/// text, under a PBKDF2 key that is cached per password. Unlike Easy Save 2, which writes its own
/// binary format, this stub keeps only PlayerPrefs.
/// </summary>
public class ES2Settings
{
	public ES2.SaveLocation saveLocation = ES2.SaveLocation.PlayerPrefs;
	public bool encrypt = false;
	public string encryptionPassword = "";
}

public static class ES2
{
	/// <summary>Only PlayerPrefs is kept here.</summary>
	public enum SaveLocation { PlayerPrefs }

	private static readonly byte[] Salt = Encoding.UTF8.GetBytes("ES2 stand-in salt");
	private static readonly Dictionary<string, byte[]> Keys = new Dictionary<string, byte[]>();

	public static bool Exists(string identifier, ES2Settings settings)
	{
		string file, tag;
		Parse(identifier, out file, out tag);
		if (!PlayerPrefs.HasKey(file)) return false;
		return tag == null || ReadFile(file, settings).ContainsKey(tag);
	}

	public static void Save<T>(T data, string identifier, ES2Settings settings)
	{
		string file, tag;
		Parse(identifier, out file, out tag);
		if (tag == null) throw new ArgumentException("ES2: no tag in " + identifier);
		var obj = PlayerPrefs.HasKey(file) ? ReadFile(file, settings) : new JsonObject();
		obj[tag] = JsonSerializer.SerializeToNode(data);
		WriteFile(file, obj, settings);
	}

	public static T Load<T>(string identifier, ES2Settings settings)
	{
		string file, tag;
		Parse(identifier, out file, out tag);
		if (!PlayerPrefs.HasKey(file)) throw new FileNotFoundException("ES2: no file " + file);
		var obj = ReadFile(file, settings);
		if (tag == null || !obj.ContainsKey(tag)) throw new KeyNotFoundException("ES2: no tag in " + identifier);
		var node = obj[tag];
		return node == null ? default(T) : node.Deserialize<T>();
	}

	public static List<T> LoadList<T>(string identifier, ES2Settings settings)
	{
		return Load<List<T>>(identifier, settings);
	}

	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier, ES2Settings settings)
	{
		return Load<Dictionary<TKey, TValue>>(identifier, settings);
	}

	/// <summary>Removes the whole file, every tag with it.</summary>
	public static void Delete(string identifier, ES2Settings settings)
	{
		string file, tag;
		Parse(identifier, out file, out tag);
		PlayerPrefs.DeleteKey(file);
	}

	private static void Parse(string identifier, out string file, out string tag)
	{
		int q = identifier.IndexOf("?tag=", StringComparison.Ordinal);
		file = q < 0 ? identifier : identifier.Substring(0, q);
		tag = q < 0 ? null : identifier.Substring(q + 5);
	}

	private static JsonObject ReadFile(string file, ES2Settings settings)
	{
		string text = PlayerPrefs.GetString(file);
		if (settings.encrypt) text = Decrypt(text, settings.encryptionPassword);
		return JsonNode.Parse(text).AsObject();
	}

	private static void WriteFile(string file, JsonObject obj, ES2Settings settings)
	{
		string text = obj.ToJsonString();
		if (settings.encrypt) text = Encrypt(text, settings.encryptionPassword);
		PlayerPrefs.SetString(file, text);
	}

	/// <summary>AES key derived from the password with PBKDF2 (SHA-256), cached per password.</summary>
	private static byte[] KeyFor(string password)
	{
		byte[] key;
		if (!Keys.TryGetValue(password, out key)) {
			key = Rfc2898DeriveBytes.Pbkdf2(password, Salt, 10000, HashAlgorithmName.SHA256, 32);
			Keys[password] = key;
		}
		return key;
	}

	/// <summary>Base64 of a fresh IV followed by the AES-CBC cipher text.</summary>
	private static string Encrypt(string text, string password)
	{
		using (var aes = Aes.Create()) {
			aes.Key = KeyFor(password);
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
			byte[] all = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(all, 0);
			cipher.CopyTo(all, aes.IV.Length);
			return Convert.ToBase64String(all);
		}
	}

	private static string Decrypt(string stored, string password)
	{
		byte[] all = Convert.FromBase64String(stored);
		using (var aes = Aes.Create()) {
			aes.Key = KeyFor(password);
			byte[] iv = new byte[16];
			Array.Copy(all, iv, 16);
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), iv);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
