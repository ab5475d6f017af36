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
// against a game-server stand-in of its own, and objects by name that a job's code looks up beyond
// what the menu scene builds.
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

	/// <summary>Objects by path ("A/B") with the components that follow each path (Scenes.Build).</summary>
	public static void Make(params object[] items)
	{
		Scenes.Build(items);
	}

	/// <summary>
	/// A prefab: the object of the path under an inactive holder, so that its behaviours wake only in the
	/// copies the code instantiates; its components are added after the children exist.
	/// </summary>
	public static GameObject Prefab(string holder, string root, Type[] components, params object[] children)
	{
		var items = new List<object> { holder + "/" + root };
		foreach (object c in children) items.Add(c is string ? holder + "/" + root + "/" + c : c);
		Scenes.Build(items.ToArray());
		GameObject holderObject = GameObject.Find(holder);
		GameObject template = holderObject.transform.Find(root).gameObject;
		holderObject.SetActive(false);
		foreach (Type t in components) Scenes.Fill(template.AddComponent(t));
		return template;
	}

	/// <summary>An object named name under the existing object found at parent, with the components given.</summary>
	public static GameObject Child(string parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(GameObject.Find(parent).transform, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>The toast the game shows its messages in (GeneralCanvas/ToastText), made if the menu has none.</summary>
	public static void Toasts()
	{
		if (GameObject.Find("GeneralCanvas/ToastText") == null) Child("GeneralCanvas", "ToastText", typeof(Text), typeof(Toast));
	}

	/// <summary>Whether a toast with the text is on GeneralCanvas.</summary>
	public static bool ToastShown(string text)
	{
		foreach (Text t in GameObject.Find("GeneralCanvas").GetComponentsInChildren<Text>()) {
			if (t.text == text) return true;
		}
		return false;
	}

	/// <summary>The modal controller under OverlayCanvas with the backdrop and the no-credits modal, made if the menu has none.</summary>
	public static ModalController Modals()
	{
		GameObject found = GameObject.Find("OverlayCanvas/ModalController(Clone)");
		if (found != null) return found.GetComponent<ModalController>();
		ModalController modals = Child("OverlayCanvas", "ModalController(Clone)", typeof(ModalController)).GetComponent<ModalController>();
		modals.modalPanel = Prefab("ModalPrefabs", "ModalPanel", new[] { typeof(Button) });
		modals.noCreditsModal = Prefab("ModalPrefabs", "NoCreditsModal", new Type[0],
			"BottomPanel/MessageText", typeof(Text), "BottomPanel/ShopButton", typeof(Button), "BottomPanel/ShopButton/Text", typeof(Text));
		return modals;
	}

	/// <summary>The manager level screen as GameManager.DrawManagerScreen instantiates it: the parts its code finds by name.</summary>
	public static GameObject ManagerLevelScreenPrefab()
	{
		var parts = new List<object> {
			"LevelUpText", typeof(Text), "LevelUpTextDesciption", typeof(Text), "ManagerLevelImg/ManagerLevelText", typeof(Text),
			"PtsPanel/PtsResetButton", typeof(Button), typeof(Animator), "PtsPanel/PtsResetButton/Text", typeof(Text), "PtsPanel/PtsTotal", typeof(Text),
			"SpecialAbilitiesPanel/SpecialAbilitiesHeading", typeof(Text), "SpecialAbilitiesPanel/SpecialAbilitiesDescription", typeof(Text),
			"AttributeBoostPanel/SpecialAbilitiesHeading", typeof(Text), "AttributeBoostPanel/AttributeBoostDescription", typeof(Text),
			"TacticalChangesPanel/TacticalChangesHeading", typeof(Text), "TacticalChangesPanel/TacticalChangesDescription", typeof(Text),
			"TacticalChangesPanel/EliteCard (1)/Text (1)", typeof(Text), "TacticalChangesPanel/EliteCard (1)/Text (2)", typeof(Text),
			"CloseButton", typeof(Button), "CloseButton/Text", typeof(Text),
		};
		foreach (string card in new[] { "GoodCard", "SuperbCard", "EliteCard (1)", "LegendCard" }) {
			foreach (string text in new[] { "Text", "Text (1)", "Text (2)" }) parts.AddRange(new object[] { "SpecialAbilitiesPanel/" + card + "/" + text, typeof(Text) });
		}
		foreach (string attribute in new[] { "Goalkeeper", "Tackling", "Passing", "Dribbling", "Shooting", "Strength", "Pace" }) {
			string row = "AttributeBoostPanel/ManagerPanelAttributesBoost/PlayerModal-" + attribute + "Outter/";
			parts.AddRange(new object[] { row + "PlayerModal-Desc", typeof(Text), row + "PlayerModal-AttrManagerBoost", typeof(Text), row + "Plus", typeof(Button), row + "minus", typeof(Button) });
		}
		return Prefab("ScreenPrefabs", "ManagerLevelUpScreen", new[] { typeof(ManagerLevelUpScreen), typeof(AjaxRequest) }, parts.ToArray());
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
