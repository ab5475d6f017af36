// Stand-in for Unity's Resources and TextAsset: data files are read from the output's Resources/ folder;
// art that is not there comes back as a blank placeholder of the requested type; a prefab (a GameObject or an
// untyped load with no file) is what the host's Prefabs function gives for the path, else null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Set by the host: the prefab for a path (there are no prefab files). Not cached.</summary>
		public static Func<string, Object> Prefabs;

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// The file Resources/<path>.<any extension>, or null.
		static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, stem + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == stem) return f;
			return null;
		}

		static TextAsset ReadText(string file)
		{
			byte[] bytes = File.ReadAllBytes(file);
			TextAsset t = new TextAsset(bytes);
			t.name = Path.GetFileNameWithoutExtension(file);
			return t;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			lock (loaded)
			{
				Object o;
				if (loaded.TryGetValue(key, out o)) return o;
				string file = FindFile(path);
				if (file != null && type.IsAssignableFrom(typeof(TextAsset))) o = ReadText(file);
				else if (type != typeof(Object) && type != typeof(GameObject) && !type.IsAbstract
					&& !typeof(TextAsset).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
					&& type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					o = (Object)Activator.CreateInstance(type, true);
					o.name = Path.GetFileName(path);
				}
				if (o != null) loaded[key] = o;
				else if (file == null && (type == typeof(Object) || type == typeof(GameObject)) && Prefabs != null) return Prefabs(path);
				return o;
			}
		}

		// Every file in the folder Resources/<path>, as T.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return list.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
			{
				T item = Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)));
				if (item != null) list.Add(item);
			}
			return list.ToArray();
		}

		// Every live object of the type, inactive ones included.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in Frames.Objects())
			{
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
			}
			return list.ToArray();
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }

		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public byte[] bytes { get { return data; } }

		public override string ToString() { return text; }
	}
}
