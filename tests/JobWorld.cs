using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the job tests share: the game started as the host starts it (splash, menu scene, guest sign-in)
// against a game-server stand-in of its own, time passing, and what the server received and stores.
sealed class JobWorld : IDisposable
{
	public const string Session = "ASDFLKJASFD2321-O1000zk";
	public readonly GameServer.Server Server = new GameServer.Server();
	readonly string savedServer = Environment.GetEnvironmentVariable("GAME_SERVER");
	readonly string savedPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));

	public JobWorld()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", Server.Start());
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
	}

	/// <summary>A world whose start has signed in and loaded the game data.</summary>
	public static JobWorld SignedIn()
	{
		var world = new JobWorld();
		if (!world.Start()) throw new Exception("the start did not load the game data");
		// The menu is drawn in the frames after the sync; a part of it still missing here stops the
		// drawing (the frame driver logs it), and the jobs go on from what was drawn.
		StepUntil(() => world.Gm.initialScreensDrawn, 1000);
		return world;
	}

	public GameManager Gm { get { return GameManager.Instance(); } }

	/// <summary>The start as the host runs it, until the sign-in's game data is in (15 s at most).</summary>
	public bool Start(bool freshDevice = true)
	{
		Frames.Reset();
		// A new launch of the app: its statics start empty (the language's texts are read again).
		Translation.translationDictionary = null;
		if (freshDevice) PlayerPrefs.DeleteAll();
		Scenes.RegisterAll();
		SceneManager.LoadScene(Scenes.Splash);
		return StepUntil(() => { GameManager gm = GameManager.Instance(); return gm != null && gm.gameData != null; });
	}

	/// <summary>Frames in real time until done holds; false after the time is up.</summary>
	public static bool StepUntil(Func<bool> done, int ms = 15000)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.ElapsedMilliseconds > ms) return false;
			Frames.Step();
			Thread.Sleep(2);
		}
		return true;
	}

	/// <summary>Frames until the server has received the action n times and the reply had a few frames to land.</summary>
	public bool Replied(string action, int n = 1, int ms = 15000)
	{
		bool sent = StepUntil(() => Count(action) >= n, ms);
		// The callback runs in a frame after the answer arrives (a toast it shows stays up for 2 s of frames).
		for (int i = 0; i < 25; i++) {
			Frames.Step();
			Thread.Sleep(4);
		}
		return sent;
	}

	public int Count(string action)
	{
		lock (Server.Received) return Server.Received.FindAll(a => a == action).Count;
	}

	/// <summary>The server's copy of the signed-in club, in GameData's shape (a refused upgrade replies with it).</summary>
	public JObject Stored()
	{
		return Server.Handle(new Dictionary<string, string> {
			{"postaction", "upgradeplayer"}, {"pid", "0"}, {"sessionid", PlayerPrefs.GetString(Session)}
		});
	}

	/// <summary>Whether a toast with the text is on GeneralCanvas.</summary>
	public static bool ToastShown(string text)
	{
		foreach (Text t in GameObject.Find("GeneralCanvas").GetComponentsInChildren<Text>()) {
			if (t.text == text) return true;
		}
		return false;
	}

	public void Dispose()
	{
		Server.Dispose();
		PhotonNetwork.Disconnect();
		Frames.Reset();
		Environment.SetEnvironmentVariable("GAME_SERVER", savedServer);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", savedPath);
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
