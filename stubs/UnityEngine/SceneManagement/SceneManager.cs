// Stand-in for Unity's UnityEngine.SceneManagement: SceneManager, Scene and LoadSceneMode.
// There are no scene files: the host registers a builder per scene name with Register(name, build).
// LoadScene(name) (Single) destroys every root object not kept by DontDestroyOnLoad, then calls the
// builder and makes that scene the active one; LoadScene(name, Additive) calls the builder and keeps
// what is there. The root objects a builder creates belong to its scene; UnloadSceneAsync destroys
// those that are still roots and not kept.
// Timing: as in Unity, LoadScene takes effect at the end of the frame (after that frame's destroys,
// in Frames.Step); unloads happen at once.
// An unregistered name logs Unity's error and loads nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		readonly string sceneName;

		internal Scene(string name) { sceneName = name; }

		public string name { get { return sceneName ?? ""; } }
	}

	public static class SceneManager
	{
		sealed class LoadedScene
		{
			internal string name;
			internal readonly List<GameObject> roots = new List<GameObject>();
		}

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<LoadedScene> loaded = new List<LoadedScene>();
		static string activeName = "";

		/// <summary>Called by the host: what loading the scene of this name creates.</summary>
		public static void Register(string sceneName, Action build)
		{
			builders[sceneName] = build;
		}

		public static Scene GetActiveScene() { return new Scene(activeName); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Action build;
			if (sceneName == null || !builders.TryGetValue(sceneName, out build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			pending.Add(() => Load(sceneName, mode, build));
		}

		static readonly List<Action> pending = new List<Action>();

		// Called by Frames.Step at the end of the frame.
		internal static void RunPendingLoads()
		{
			while (pending.Count > 0)
			{
				Action load = pending[0];
				pending.RemoveAt(0);
				load();
			}
		}

		// Called by Frames.Reset: no scene is loaded; the registered builders stay.
		internal static void ResetState()
		{
			pending.Clear();
			loaded.Clear();
			activeName = "";
		}

		static void Load(string sceneName, LoadSceneMode mode, Action build)
		{
			if (mode == LoadSceneMode.Single)
			{
				Frames.UnloadScene();
				loaded.Clear();
				activeName = sceneName;
			}
			LoadedScene scene = new LoadedScene { name = sceneName };
			loaded.Add(scene);
			HashSet<GameObject> before = new HashSet<GameObject>(Frames.Objects());
			if (build != null) build();
			foreach (GameObject go in Frames.Objects())
				if (!before.Contains(go) && Object.Alive(go) && go.transform.parent == null) scene.roots.Add(go);
		}

		/// <summary>Destroys the root objects of the loaded scene of that name; null if none is loaded.</summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			LoadedScene scene = loaded.Find(s => s.name == sceneName);
			if (scene == null) return null;
			loaded.Remove(scene);
			foreach (GameObject go in scene.roots)
				if (Object.Alive(go) && !go.keptOnLoad && go.transform.parent == null) Frames.DestroyNow(go);
			if (activeName == sceneName && !loaded.Exists(s => s.name == sceneName))
				activeName = loaded.Count > 0 ? loaded[0].name : "";
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}
}
