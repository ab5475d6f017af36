// Stand-in for Easy Save 2 (ES2): Save, Exists, Delete and LoadDictionary, really saving the
// values to files. Each identifier is one JSON file, <Application.persistentDataPath>/<identifier>.json,
// written and read with Newtonsoft.Json. Engine objects inside a saved value (a Sprite, a Texture2D)
// are saved by name and come back as blank placeholder objects of their type with that name (or
// null when the type has no constructor without arguments).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class ES2
{
	static string FilePath(string identifier)
	{
		return Path.Combine(Application.persistentDataPath, identifier + ".json");
	}

	static JsonSerializerSettings Settings()
	{
		JsonSerializerSettings settings = new JsonSerializerSettings();
		settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
		settings.Converters.Add(new EngineObjectConverter());
		return settings;
	}

	public static void Save<T>(T data, string identifier)
	{
		string path = FilePath(identifier);
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.None, Settings()));
	}

	public static bool Exists(string identifier)
	{
		return File.Exists(FilePath(identifier));
	}

	public static void Delete(string identifier)
	{
		string path = FilePath(identifier);
		if (File.Exists(path)) File.Delete(path);
	}

	// Throws when nothing was saved under the identifier or the file cannot be read.
	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier)
	{
		string path = FilePath(identifier);
		if (!File.Exists(path))
			throw new FileNotFoundException("ES2: nothing is saved as " + identifier, path);
		Dictionary<TKey, TValue> result = JsonConvert.DeserializeObject<Dictionary<TKey, TValue>>(File.ReadAllText(path), Settings());
		if (result == null)
			throw new IOException("ES2: " + identifier + " does not hold a dictionary");
		return result;
	}

	// An engine object is kept as its name; it is read back as a new object of its type.
	class EngineObjectConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return typeof(UnityEngine.Object).IsAssignableFrom(objectType);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			UnityEngine.Object obj = value as UnityEngine.Object;
			if (ReferenceEquals(obj, null))
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			writer.WritePropertyName("name");
			writer.WriteValue(obj.name);
			writer.WriteEndObject();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null) return null;
			Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
			System.Reflection.ConstructorInfo ctor = objectType.GetConstructor(
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
				null, Type.EmptyTypes, null);
			if (ctor == null) return null;
			UnityEngine.Object obj = (UnityEngine.Object)ctor.Invoke(null);
			obj.name = (string)o["name"];
			return obj;
		}
	}
}
