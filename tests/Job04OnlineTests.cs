using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J4: online matches through PhotonMultiplayer: a direct friendly hosted for another club
// (HostFriendlyGame -> SendDirectFriendlyRequest -> directFriendly), and a ladder search that finds nobody.
public class Job04OnlineTests
{
	[Fact]
	public void ADirectFriendlyOpensARoomAndTheInvitedClubHoldsTheRequest()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			var friendForm = new Dictionary<string, string> { {"postaction", "getguest"}, {"platformid", "Guest Friend"}, {"lang", "English"} };
			int friend = (int)world.Server.Handle(friendForm)["CustomerData"]["CustomerID"];
			PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

			multiplayer.HostFriendlyGame(1, "A friendly?", 0, FriendlyGameType.Direct, friend);

			Assert.True(world.Replied("directFriendly"));
			Assert.True(PhotonNetwork.inRoom);
			JToken request = world.Server.Handle(friendForm)["gameData"]["activeDirectFriendlyRequest"];
			Assert.Equal(PhotonNetwork.room.Name, (string)request["roomID"]);
			Assert.Equal(world.Gm.gameData.clubData.clubID, (int)request["clubID"]);
		}
	}

	// Nobody joins the ladder room: the search ends by its own timeout, leaves the room and says so.
	[Fact]
	public void ALadderSearchWithNoOpponentEndsAfterItsTimeout()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			JobWorld.Toasts();
			PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
			float start = Time.time;

			multiplayer.FindLadderGame(-1, 0);
			Assert.True(PhotonNetwork.inRoom);
			for (int i = 0; i < 2000 && PhotonNetwork.inRoom; i++) Frames.Step();

			Assert.False(PhotonNetwork.inRoom);
			Assert.InRange(Time.time - start, 30f, 31f);
			Assert.True(JobWorld.ToastShown(Translation.GetText("search-no-results")));
		}
	}
}
