// Stand-in for Unity's PlayerPrefs: values kept in memory; Save() writes them as JSON to
// Application.persistentDataPath/PlayerPrefs.json, which is read back at first use.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Values load once, at first use, from the JSON file, kept as int, float or string by token
	/// type. They reach disk only through Save, unlike Unity, which also writes them when the
	/// application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						JObject saved = JObject.Parse(File.ReadAllText(FilePath));
						foreach (KeyValuePair<string, JToken> p in saved)
						{
							if (p.Value.Type == JTokenType.Integer) values[p.Key] = p.Value.Value<int>();
							else if (p.Value.Type == JTokenType.Float) values[p.Key] = p.Value.Value<float>();
							else values[p.Key] = p.Value.Value<string>();
						}
					}
				}
				return values;
			}
		}

		public static void SetInt(string key, int value) { lock (gate) Values[key] = value; }
		public static void SetString(string key, string value) { lock (gate) Values[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			lock (gate)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			lock (gate)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
			}
		}

		public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) Values.Remove(key); }
		public static void DeleteAll() { lock (gate) Values.Clear(); }

		public static void Save()
		{
			lock (gate)
			{
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
			}
		}
	}
}
