using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

// What the jobs with a second club share (J4, J10 to J13, J17): another guest (a member, a friend), signed in
// and acting straight on the server stand-in, as another device would; and the menu's taps by path.
static class Job12Friend
{
	public const string Settings = "GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Panel/SettingsButton (1)";
	public const string LinkDevice = "OverlayCanvas/ModalPanel(Clone)/SettingsModal(Clone)/BottomPanel/ScrollView/SettingsPanel/LinkDeviceButton";
	public const string Social = "GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel/";

	/// <summary>A second guest's sign-in reply (SessionID, CustomerData).</summary>
	public static JObject Guest(GameServer.Server server, string name)
	{
		return Post(server, "postaction", "getguest", "platformid", name, "lang", "English");
	}

	/// <summary>A post of the guest's (its session), as its own device would send it.</summary>
	public static JObject As(GameServer.Server server, JObject guest, params string[] fields)
	{
		return Post(server, fields.Concat(new[] { "sessionid", (string)guest["SessionID"] }).ToArray());
	}

	static JObject Post(GameServer.Server server, params string[] fields)
	{
		var form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i + 1 < fields.Length; i += 2) {
			form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
		}
		using (var http = new System.Net.Http.HttpClient()) {
			var reply = http.PostAsync(server.Url + "/sma-ajax.php", new System.Net.Http.FormUrlEncodedContent(form)).Result;
			return JObject.Parse(reply.Content.ReadAsStringAsync().Result);
		}
	}

	/// <summary>Whether the texts shown at or under path include one of exactly this text.</summary>
	public static bool Shows(string path, string text)
	{
		return Actions.Shown(path).Any(line => line.EndsWith(": " + text));
	}
}
