using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

// What the tests share: the session's GameManager as the game finds it, and a reply in the server's shape.
static class TestWorld
{
	// A fresh world with the one GameManager, named as the game looks it up. It is disabled so that its
	// Start does not sign in by itself: each test drives the step it checks.
	public static GameManager NewGameManager()
	{
		Frames.Reset();
		PlayerPrefs.DeleteAll();
		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		gm.enabled = false;
		return gm;
	}

	// The server stand-in's answer to a guest's first sign-in.
	public static JObject GuestReply(string platformId = "Guest T")
	{
		return new GameServer.Server().Handle(new Dictionary<string, string> {
			{"postaction", "getguest"}, {"platformid", platformId}, {"lang", "English"}
		});
	}
}
