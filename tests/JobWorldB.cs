using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The jobs J10-J17 start from a signed-in game: the server stand-in, the host's start (splash, then the
// menu whose GameManager signs in as a guest and loads gameData), and frames run until a reply is stored.
public class JobWorldB : IDisposable
{
	readonly string savedServer = Environment.GetEnvironmentVariable("GAME_SERVER");
	readonly string savedData = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "jobsB-" + Guid.NewGuid().ToString("N"));
	public readonly GameServer.Server Server = new GameServer.Server();
	public GameManager Gm;

	public JobWorldB()
	{
		Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", Server.Url);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataDir);
		Frames.Reset();
		PlayerPrefs.DeleteAll();
		Scenes.RegisterAll();
		SceneManager.LoadScene(Scenes.Splash);
		Assert.True(StepUntil(() => GameManager.Instance()?.gameData != null, 15000), "the start signed in");
		Gm = GameManager.Instance();
	}

	public void Dispose()
	{
		Frames.Reset();
		Server.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER", savedServer);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", savedData);
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}

	/// <summary>The object at path (made as the host's scenes make objects, with the components, if the scene lacks it).</summary>
	public static GameObject Need(string path, params Type[] components)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) {
			var items = new List<object> { path };
			foreach (Type t in components) items.Add(t);
			Scenes.Build(items.ToArray());
			go = GameObject.Find(path);
		}
		return go;
	}

	/// <summary>Runs frames until the condition holds or the wall-clock limit is up; whether it holds.</summary>
	public static bool StepUntil(Func<bool> condition, int milliseconds = 10000)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition()) {
			if (clock.ElapsedMilliseconds > milliseconds) {
				return false;
			}
			Frames.Step();
			Thread.Sleep(2);
		}
		return true;
	}

	/// <summary>Steps frames until the server has received the action (count times in all), then a few more for the reply.</summary>
	public bool StepUntilServed(string action, int count = 1)
	{
		int seen = 0;
		bool ok = StepUntil(() => (seen = CountOf(action)) >= count);
		return ok;
	}

	public int CountOf(string action)
	{
		lock (Server.Received) {
			int n = 0;
			foreach (string a in Server.Received.ToArray()) {
				if (a == action) n++;
			}
			return n;
		}
	}

	/// <summary>The signed-in club's account on the server, found by its session.</summary>
	public string Session { get { return PlayerPrefs.GetString("ASDFLKJASFD2321-O1000zk"); } }

	/// <summary>Another party (a second guest) made on the server directly: its sign-in reply.</summary>
	public JObject Guest(string platformId)
	{
		return Server.Handle(new Dictionary<string, string> { {"postaction", "getguest"}, {"platformid", platformId}, {"lang", "English"} });
	}

	/// <summary>A post by another party (its session) straight to the server.</summary>
	public JObject As(JObject guest, params string[] fields)
	{
		var form = new Dictionary<string, string> { {"sessionid", (string)guest["SessionID"]} };
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		return Server.Handle(form);
	}
}
