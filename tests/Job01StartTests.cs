using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J1: the start as the host runs it: splash, menu scene, guest sign-in and the game data sync, the menu up with
// the club's name on it; a second start on the same device signs in with the stored session.
public class Job01StartTests
{
	[Fact]
	public void TheStartSignsInAsAGuestShowsTheNewClubAndARestartAuthenticatesToIt()
	{
		using (var world = new JobWorld()) {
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
			// The menu shows the club's name.
			Assert.Contains("Name: Club " + data.clubData.customerID, Actions.Shown("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info"));
			int club = data.clubData.clubID;

			Assert.True(world.Start(freshDevice: false));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));

			Assert.Equal(new[] { "getguest", "authenticate" }, world.Server.Received.Where(a => a == "getguest" || a == "authenticate"));
			Assert.Equal(club, world.Gm.gameData.clubData.clubID);
			Assert.Contains("Name: Club " + data.clubData.customerID, Actions.Shown("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info"));
		}
	}
}
