// The start of the game without Unity: what the engine would do when the game is launched, and no more.
// Starts the game-server stand-in (unless GAME_SERVER is set), loads the first scene (the splash) and runs
// frames in real time, printing what the game logs, until the loading screen is gone or the time limit
// (seconds, the first argument; 10 by default) is up. Then the user's actions, from the file that the second
// argument names, are carried out in order (Actions.Do). Exits 0 once the menu was up (drawn, loading screen
// gone) and every action found its object.
//   dotnet run --project host -- 30 actions.txt
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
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

		// Frames in real time until the menu is up (and the loading screen gone), within the time limit.
		Stopwatch clock = Stopwatch.StartNew();
		bool menuUp = Actions.Until(Scenes.MenuIsUp, seconds);
		bool done = menuUp;
		if (menuUp) {
			Console.WriteLine("host: the menu is up after " + clock.Elapsed.TotalSeconds.ToString("0.0", CultureInfo.InvariantCulture) + " s");
			// A second more for what the menu does once shown, then the user's actions, in order.
			Actions.Wait(1f);
			foreach (string action in args.Length > 1 ? Actions.Read(File.ReadAllLines(args[1])) : new List<string>()) {
				if (!Actions.Do(action)) {
					done = false;
					break;
				}
			}
		}

		// Unity writes PlayerPrefs out when the app quits, so the next run on this device (PERSISTENT_DATA_PATH) is the same club.
		PlayerPrefs.Save();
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
		return done ? 0 : 1;
	}
}
