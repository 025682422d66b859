// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): typed key/value store kept as JSON in
// "<Host.DataPath>/playerprefs.json"; every change is written at once.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Strings and ints sit in two lazily loaded dictionaries; each set clears the key from both
	/// and writes the whole file, where Unity writes only on Save or quit.
	/// </summary>
	public static class PlayerPrefs
	{
		public class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
		}

		static Store _store;

		static string FilePath { get { return Path.Combine(Host.DataPath, "playerprefs.json"); } }

		static Store Data
		{
			get
			{
				if (_store == null) Load();
				return _store;
			}
		}

		/// <summary>Reads the file of the current data folder (Host.DataPath calls it when it changes).</summary>
		internal static void Load()
		{
			_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
		}

		public static string GetString(string key) { return Data.strings.TryGetValue(key, out string v) ? v : ""; }
		public static int GetInt(string key) { return Data.ints.TryGetValue(key, out int v) ? v : 0; }

		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }

		public static bool HasKey(string key) { return Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key); }

		public static void DeleteKey(string key) { Remove(key); Save(); }

		public static void DeleteAll()
		{
			_store = new Store();
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(Host.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		static void Remove(string key)
		{
			Data.strings.Remove(key);
			Data.ints.Remove(key);
		}
	}
}
