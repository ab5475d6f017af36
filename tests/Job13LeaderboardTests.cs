using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J13: leaderboards, by taps from the host's start: the menu's leaderboards button opens the modal
// (ModalController.ShowLeaderboardModal) whose tabs Clan.DrawFacebookLeaderboard draws: friends (nobody is
// signed in to Facebook, so the connect prompt, then, past its Continue, the friends list), search (searchFriends,
// a row a club found) and challenge (the friends list again, to pick one). The clubs found are guests.
public class Job13LeaderboardTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/FriendsModal/";

	[Fact]
	public void TheLeaderboardTabsDrawTheFriendsAndTheClubsFound()
	{
		using (JobWorld w = JobWorld.SignedIn()) {
			var guests = new[] { "Guest B", "Guest C" }.Select(id => Post(w, "postaction", "getguest", "platformid", id, "lang", "English")).ToList();

			Assert.True(Actions.Click("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/LeaderboardsButton"));
			Assert.Contains("TitleText: " + Translation.GetText("leaderboards"), Actions.Shown(Modal + "TopPanel"));
			Assert.True(Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel/SocialPanel/ConnectContainer/SkipLoginButton"));
			Assert.True(Actions.Click(Modal + "TabsPanel/FriendsButton"));
			string noFriends = "NoFriendsText: " + Translation.GetText("facebook-friends");
			Assert.Contains(noFriends, Actions.Shown(Modal + "SocialPanel"));

			Assert.True(Actions.Click(Modal + "TabsPanel/SearchTabButton"));
			Assert.True(Actions.Type(Modal + "SearchPanel/InputField", "Club"));
			Assert.True(Actions.Click(Modal + "SearchPanel/SearchButton"));
			Assert.True(Actions.Until(() => GameObject.Find(Modal + "BottomPanel/SearchListScrollView/FriendsPanel/FriendsRow(Clone)") != null, 5), "rows found");
			List<string> rows = Actions.Shown(Modal + "BottomPanel/SearchListScrollView/FriendsPanel");
			foreach (JObject guest in guests) {
				Assert.Contains("NameText: Club " + (string)guest["CustomerData"]["CustomerID"], rows);
			}

			Assert.True(Actions.Click(Modal + "TabsPanel/ChallengeButton"));
			Assert.Contains(noFriends, Actions.Shown(Modal + "SocialPanel"));
		}
	}

	// A guest's sign-in, posted over HTTP as the game's own posts go.
	static JObject Post(JobWorld w, params string[] fields)
	{
		var form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
		using (var http = new HttpClient()) {
			HttpResponseMessage reply = http.PostAsync(w.Server.Url + "/sma-ajax.php", new FormUrlEncodedContent(form)).Result;
			return JObject.Parse(reply.Content.ReadAsStringAsync().Result);
		}
	}
}
