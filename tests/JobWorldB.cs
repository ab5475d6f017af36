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
		Scenes.RegisterAll();
		SceneManager.Register("GeneratedMenu", () => { Scenes.BuildMenu(); MenuExtras(); });
		Restart();
	}

	/// <summary>The start on this device from nothing (as a new install): splash, menu, guest sign-in, game data.</summary>
	public void Restart()
	{
		Frames.Reset();
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene(Scenes.Splash);
		Assert.True(StepUntil(SignedIn, 15000), "the start signed in");
		Gm = GameManager.Instance();
		// A few frames more: the menu is drawn (as far as the scene allows) after the sync, as on a device.
		for (int i = 0; i < 10; i++) Frames.Step();
	}

	/// <summary>The session's GameManager (not one destroyed by a restart) holds game data.</summary>
	public static bool SignedIn()
	{
		GameManager gm = GameManager.Instance();
		return gm != null && gm.gameData != null;
	}

	/// <summary>
	/// Objects of the menu scene that the jobs find by name and the host's menu may not make (Need keeps what is
	/// there): the clan's live channel (SocketClient, found by Clan at its start), the AjaxRequest that Clan gets
	/// from its own object, the
	/// modal controller's instance under OverlayCanvas, the toasts, Settings (with the AjaxRequest it gets), the
	/// Translation behaviour and the parts of the loading screen prefab (GameManager.loadingActionScreen).
	/// </summary>
	static void MenuExtras()
	{
		NeedAll("SocketClient", typeof(SocketClient),
			"Clan", typeof(AjaxRequest),
			"OverlayCanvas/ModalController(Clone)", typeof(ModalController),
			"GeneralCanvas/ToastText", typeof(UnityEngine.UI.Text), typeof(Toast),
			"ModalGeneralCanvas/ToastText", typeof(UnityEngine.UI.Text), typeof(Toast),
			"Settings", typeof(Settings), typeof(AjaxRequest),
			"Translation", typeof(Translation),
			"GameManager/loadingActionScreen/Panel/LoadingPanel/LoadingText", typeof(UnityEngine.UI.Text));
	}

	public void Dispose()
	{
		Frames.Reset();
		Server.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER", savedServer);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", savedData);
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}

	/// <summary>
	/// The object at path, made where the scene lacks it (each missing part of the path, under the existing ones,
	/// as the host's scenes make objects), with the components given that it lacks, filled as the host fills them.
	/// </summary>
	public static GameObject Need(string path, params Type[] components)
	{
		GameObject parent = null;
		string sofar = "";
		foreach (string name in path.Split('/')) {
			sofar = sofar.Length == 0 ? name : sofar + "/" + name;
			Transform found = parent == null ? GameObject.Find(sofar)?.transform : parent.transform.Find(name);
			GameObject go = found != null ? found.gameObject : new GameObject(name, typeof(RectTransform));
			if (found == null && parent != null) go.transform.SetParent(parent.transform, false);
			parent = go;
		}
		foreach (Type t in components) {
			if (parent.GetComponent(t) == null) Scenes.Fill(parent.AddComponent(t));
		}
		return parent;
	}

	/// <summary>Need for each path in items, with the component types that follow it.</summary>
	public static void NeedAll(params object[] items)
	{
		string path = null;
		var types = new List<Type>();
		foreach (object item in items) {
			if (item is string s) {
				if (path != null) Need(path, types.ToArray());
				path = s;
				types.Clear();
			} else {
				types.Add((Type)item);
			}
		}
		if (path != null) Need(path, types.ToArray());
	}

	/// <summary>
	/// The game's Tournaments with the screens it finds by name: the tournament tab's drawing (DrawTournamentScreen)
	/// finds them first (GetScreens), then draws rows from prefabs that are not here, so only the finding is run.
	/// </summary>
	public static Tournaments TournamentScreens()
	{
		const string Tab = "GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/";
		NeedAll(Tab + "ScrollView/TournamentsPanel/WorldCupWins",
			Tab + "WaitingForPlayersPanel/FindingPlayersText", typeof(UnityEngine.UI.Text), typeof(Animator),
			Tab + "WaitingForPlayersPanel/CancelButton", typeof(UnityEngine.UI.Button),
			Tab + "WaitingForPlayersPanel/CancelButton/Text", typeof(UnityEngine.UI.Text),
			Tab + "TournamentTreePanel/TournamentFinishedButton", typeof(UnityEngine.UI.Button),
			Tab + "TournamentTreePanel/TournamentFinishedButton/Text", typeof(UnityEngine.UI.Text),
			Tab + "TournamentTreePanel/TopPanel/CountDownObject/TournamentCountdownText", typeof(UnityEngine.UI.Text),
			Tab + "TournamentTreePanel/TopPanel/CountDownObject/CountDown");
		NavigationBar();
		Tournaments t = Tournaments.instance;
		if (t == null) t = new GameObject("Tournaments").AddComponent<Tournaments>();
		if (t.transform.Find("PollRequestHolder") == null) new GameObject("PollRequestHolder").transform.SetParent(t.transform, false);
		typeof(Tournaments).GetMethod("GetScreens", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(t, null);
		return t;
	}

	/// <summary>The menu's navigation bar, which the tournament and clan screens dim and move.</summary>
	public static void NavigationBar()
	{
		Need("OverlayCanvas/NavigationBarSlide", typeof(CanvasGroup));
		Need("OverlayCanvas/NavigationBarSlide/NavImageLayer/ShopImage/ShopNotificationImage");
		Need("OverlayCanvas/NavigationBarSlide/NavImageLayer/ClubImage/JoinNotificationImage");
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

	/// <summary>
	/// Steps frames until the server has received the action (count times in all). It answers under a lock, so a
	/// post of the test's own (Post) is answered after it.
	/// </summary>
	public bool StepUntilServed(string action, int count = 1)
	{
		return StepUntil(() => CountOf(action) >= count);
	}

	public int CountOf(string action)
	{
		// The server's thread adds to the list while it is read: a copy taken in the middle of a change is taken again.
		while (true) {
			try {
				int n = 0;
				foreach (string a in Server.Received.ToArray()) {
					if (a == action) n++;
				}
				return n;
			} catch (ArgumentException) {
			}
		}
	}

	/// <summary>The session the server gave the signed-in club, as AjaxRequest keeps it.</summary>
	public string Session { get { return PlayerPrefs.GetString("ASDFLKJASFD2321-O1000zk"); } }

	/// <summary>The signed-in club's credits as the server holds them (asked with its session).</summary>
	public int ServerCredits()
	{
		return (int)Post("postaction", "getCredits", "sessionid", Session)["credits"];
	}

	/// <summary>Another party (a second guest) made on the server directly: its sign-in reply.</summary>
	public JObject Guest(string platformId)
	{
		return Post("postaction", "getguest", "platformid", platformId, "lang", "English");
	}

	/// <summary>A post by another party (its session) straight to the server.</summary>
	public JObject As(JObject guest, params string[] fields)
	{
		var all = new List<string>(fields) { "sessionid", (string)guest["SessionID"] };
		return Post(all.ToArray());
	}

	// Over HTTP like the game's own posts, so that the server answers them one at a time with the game's.
	JObject Post(params string[] fields)
	{
		var form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
		using (var http = new System.Net.Http.HttpClient()) {
			var reply = http.PostAsync(Server.Url + "/sma-ajax.php", new System.Net.Http.FormUrlEncodedContent(form)).Result;
			return JObject.Parse(reply.Content.ReadAsStringAsync().Result);
		}
	}
}
