using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

// What the tests share: the session's GameManager in the host's menu scene, and a reply in the server's shape.
static class TestWorld
{
	// A fresh world: the host's menu scene, whose GameManager is disabled so that its Start does not sign in
	// by itself: each test drives the step it checks.
	public static GameManager NewGameManager()
	{
		Frames.Reset();
		PlayerPrefs.DeleteAll();
		// Every text shows its key.
		Translation.translationDictionary = new Dictionary<string, string>();
		Scenes.BuildMenu();
		GameManager gm = GameManager.Instance();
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

	public static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// A finished web request whose answer is body, from a one-shot listener on this machine.
	public static UnityWebRequest Answered(string body)
	{
		string url = "http://127.0.0.1:" + FreePort() + "/";
		using (var listener = new HttpListener()) {
			listener.Prefixes.Add(url);
			listener.Start();
			var context = listener.GetContextAsync();
			UnityWebRequest www = UnityWebRequest.Post(url + "sma-ajax.php", new WWWForm());
			UnityWebRequestAsyncOperation operation = www.SendWebRequest();
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			HttpListenerResponse response = context.Result.Response;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
			for (int i = 0; i < 2000 && !operation.isDone; i++) {
				Thread.Sleep(5);
			}
			return www;
		}
	}
}
