using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J1: the start as the host runs it: splash, menu scene, guest sign-in and the game data sync, the menu up with
// the club's name on it; a second start on the same device signs in with the stored session.
public class Job01StartTests
{
	[Fact]
	public void TheStartSignsInAsAGuestShowsTheNewClubAndARestartAuthenticatesToIt()
	{
		using (var world = new JobWorld()) {
			// The club's league ends in an hour and a half: eight days after its start.
			world.Server.Seed["newClub"]["clubData"]["leagueStartDate"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 8 * 86400 + 5400;
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));

			Assert.Contains("getguest", world.Server.Received);
			Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(JobWorld.Session)));
			GameData data = world.Gm.gameData;
			JObject seed = (JObject)world.Server.Seed["newClub"];
			Assert.Equal((int)seed["clubData"]["credits"], data.clubData.credits);
			Assert.Equal((int)seed["clubData"]["cash"], data.clubData.cash);
			Assert.Equal(seed["playerDataIDs"].Values<int>(), data.playerDataIDs);
			Assert.Equal(data.playerDataIDs, data.playerData.Select(p => p.playerDataID));
			// The deck in use is the working lineup.
			Assert.Equal(data.tacticsDataDecks[data.clubData.deckIDInUse - 1].lineup, data.tacticsData.lineup);
			// The splash's Loader put the GameControl in once, and it lives on through the menu's scene.
			Assert.True(GameControl.instance != null && GameControl.instance.name == "GameControl(Clone)");
			// The menu shows the club's name.
			Assert.Contains("Name: Club " + data.clubData.customerID, Actions.Shown("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info"));
			int club = data.clubData.clubID;
			// The division button counts the hour and the minutes down.
			Text divisionTimer = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/Vid-FacebookButtons/DivisionsButton/DivisionsTimer").GetComponent<Text>();
			Assert.True(Actions.Until(() => divisionTimer.text != "", 3));
			Assert.StartsWith("1 " + Translation.GetText("string-time-H") + " ", divisionTimer.text);

			Assert.True(world.Start(freshDevice: false));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));

			Assert.Equal(new[] { "getguest", "authenticate" }, world.Server.Received.Where(a => a == "getguest" || a == "authenticate"));
			Assert.Equal(club, world.Gm.gameData.clubData.clubID);
			Assert.Contains("Name: Club " + data.clubData.customerID, Actions.Shown("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info"));
		}
	}
}
