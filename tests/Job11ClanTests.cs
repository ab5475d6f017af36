using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J11: clans, through the game's Clan and its SocketClient against the server stand-in.
public class Job11ClanTests
{
	static void Chat(Clan clan, string text)
	{
		JobWorldB.NeedAll("Club-MessageBar/Club-MessageButton", typeof(Button), "Club-MessageBar/Club-MessageButton/Club-MessageText", typeof(Text));
		JobWorldB.Need("Clan/nonMobileMessageBar/Club-NonMobileMessageInputField", typeof(InputField)).GetComponent<InputField>().text = text;
		clan.SendNonMobileClanMessage();
	}

	static GameObject Create(JobWorldB w, string name, string trophies)
	{
		GameObject button = JobWorldB.Need("CreateClanButton", typeof(Image), typeof(Button));
		Clan.instance.CreateClan(button, name, trophies, 0, "late games");
		Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.clanData != null && w.Gm.gameData.clanData.clanID > 0), "clan created");
		return button;
	}

	[Fact]
	public void CreatingAClanMakesTheClubItsManagerAndAChatMessageIsAddedToIt()
	{
		using (var w = new JobWorldB()) {
			Clan clan = Clan.instance;

			GameObject button = Create(w, "Night Owls", "250");

			Assert.Equal("Night Owls", w.Gm.gameData.clanData.clanName);
			Assert.Equal(250, w.Gm.gameData.clanData.requiredTrophies);
			Assert.Equal(2, w.Gm.gameData.clubData.clanRoleID);
			Assert.False(button.GetComponent<Button>().interactable);

			Chat(clan, "anyone for a friendly?");

			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.clanData.clanMessages.Any(m => m.message == "anyone for a friendly?")), "message stored");
			ClanMessages sent = w.Gm.gameData.clanData.clanMessages.Last();
			Assert.Equal((w.Gm.gameData.clubData.customerID, w.Gm.gameData.clubData.clubName), (sent.customerID, sent.clubName));
		}
	}

	// The manager removes a member: the kick message comes back with the clan's leaderboard, which the
	// game caches without the member, and the member is in no clan on the server.
	[Fact]
	public void AKickedMemberLeavesTheClanAndItsCachedLeaderboard()
	{
		using (var w = new JobWorldB()) {
			Create(w, "Night Owls", "0");
			int clanID = w.Gm.gameData.clanData.clanID;
			var member = w.Guest("Guest Member");
			int memberID = (int)member["CustomerData"]["CustomerID"];
			w.As(member, "postaction", "joinClan", "clanId", clanID.ToString());

			Clan.instance.KickClanMember(memberID, "Club " + memberID);

			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.clanData.clanMessages.Any(m => m.type == 10)), "kick message");
			string board = ModalController.Instance().clanLeaderboardData[clanID];
			Assert.Equal(new[] { w.Gm.gameData.clubData.customerID }, SimpleJSON.JSON.Parse(board)["LeaderboardData"].AsArray.Select(r => r["CustomerID"].AsInt));
			Assert.Equal(0, (int)w.Guest("Guest Member")["gameData"]["clubData"]["clanID"]);
		}
	}

	// A card request goes to the clan and restarts the request clock; a second one before the clock runs out
	// adds no request.
	[Fact]
	public void ACardRequestIsAddedOnceAndRestartsTheRequestClock()
	{
		using (var w = new JobWorldB()) {
			Create(w, "Night Owls", "0");
			int pid = w.Gm.gameData.playerDataIDs[0];

			Clan.instance.sendPlayerRequestMessage(pid.ToString());

			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.clanData.clanMessages.Any(m => m.type == 3)), "request added");
			ClanMessages request = w.Gm.gameData.clanData.clanMessages.Single(m => m.type == 3);
			Assert.Equal((pid, 0), (request.requestedPlayer.playerDataID, request.requestedPlayer.donateProgress));
			Assert.InRange(w.Gm.gameData.clubData.playerRequestTime, 1, int.MaxValue);

			Clan.instance.sendPlayerRequestMessage(pid.ToString());
			Assert.True(w.StepUntilServed("sendPlayerRequestMessage", 2));
			JobWorldB.StepUntil(() => false, 200);
			Assert.Single(w.Gm.gameData.clanData.clanMessages, m => m.type == 3);
		}
	}
}
