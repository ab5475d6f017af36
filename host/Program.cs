// The start of the game without Unity: what the engine would do when the game is launched, and no more.
// Starts the game-server stand-in (unless GAME_SERVER is set), loads the first scene (the splash) and runs
// frames in real time, printing what the game logs, until the loading screen is gone or the time limit
// (seconds, the first argument; 10 by default) is up. Exits 0 once the menu was up (drawn, loading screen gone).
//   dotnet run --project host -- 30
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	// The key under which AjaxRequest keeps the session ID the server gave.
	const string SessionKey = "ASDFLKJASFD2321-O1000zk";

	static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;

		GameServer.Server server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER"))) {
			server = new GameServer.Server();
			Environment.SetEnvironmentVariable("GAME_SERVER", server.Start());
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"))) {
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N")));
		}
		// An ordinary build: no publisher's name in the identifier.
		Application.identifier = "com.example.footballcards";
		Console.WriteLine("host: game server " + Environment.GetEnvironmentVariable("GAME_SERVER") + ", data " + Application.persistentDataPath);

		Scenes.RegisterAll();
		SceneManager.LoadScene(Scenes.Splash);

		// One frame per frame step of real time, as on a device, so that the server's replies arrive in step.
		Stopwatch clock = Stopwatch.StartNew();
		float afterMenu = -1f;
		while (clock.Elapsed.TotalSeconds < seconds) {
			Frames.Step();
			if (afterMenu < 0f && Scenes.MenuIsUp()) {
				afterMenu = Time.time;
				Console.WriteLine("host: the menu is up after " + clock.Elapsed.TotalSeconds.ToString("0.0", CultureInfo.InvariantCulture) + " s");
			}
			// A second more for what the menu does once shown.
			if (afterMenu >= 0f && Time.time - afterMenu > 1f) {
				break;
			}
			int wait = (int)(Time.unscaledTime * 1000 - clock.ElapsedMilliseconds);
			if (wait > 0) {
				Thread.Sleep(wait);
			}
		}

		bool signedIn = PlayerPrefs.HasKey(SessionKey);
		GameManager gm = GameManager.Instance();
		Console.WriteLine("host: " + Time.frameCount + " frames, " + (signedIn ? "signed in" : "not signed in")
			+ (server != null ? ", server received: " + string.Join(" ", server.Received) : ""));
		if (gm != null && gm.gameData != null && gm.gameData.clubData != null) {
			Console.WriteLine("host: game data: club \"" + gm.gameData.clubData.clubName + "\", " + gm.gameData.playerData.Length + " players, "
				+ gm.gameData.clubData.credits + " credits, " + gm.gameData.clubData.cash + " cash");
		}
		if (server != null) {
			server.Dispose();
		}
		return afterMenu >= 0f ? 0 : 1;
	}
}
