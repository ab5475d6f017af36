using System.Diagnostics;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J4: online matches from the menu, by taps: a ladder search from the play button that nobody joins (the
// Photon stand-in) ends on its own 30 s timeout with its message; a friendly hosted for the clan and a direct
// friendly to a member (from the member's profile) are offered and withdrawn; a direct friendly another club sent
// is turned down from its invite.
public class Job04OnlineTests
{
	const string Play = "GameCanvas/ScreenScroller/MainScreen/Panel/CareerButton";

	[Fact]
	public void ALadderSearchFromThePlayButtonEndsOnItsTimeoutWithItsMessage()
	{
		// A new club's starting pack and tutorial game first (J5's steps); then the play button searches the ladder.
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			Actions.Click(Play);
			Assert.True(PhotonNetwork.inRoom);
			Stopwatch clock = Stopwatch.StartNew();
			Assert.True(Actions.Until(() => !PhotonNetwork.inRoom, 35), "search ended");

			Assert.InRange(clock.Elapsed.TotalSeconds, 29, 32);
			Assert.True(JobWorld.ToastShown(Translation.GetText("search-no-results")));
		}
	}

	[Fact]
	public void AClanFriendlyAndADirectFriendlyAreOfferedAndWithdrawn()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			const string Create = "GameCanvas/ScreenScroller/ClubsScreen/Club-NotInClubScreen/Club-CreateClub/";
			const string Friendly = "OverlayCanvas/ClubOverlay/ClubHeading/Club-FriendlyMatch";
			Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/CreateClubTab");
			Actions.Type(Create + "Club-NameInput", "Night Owls");
			Actions.Click(Create + "Club-CreateClubButton");
			Assert.True(Actions.Until(() => GameObject.Find(Friendly) != null, 10), "clan created");

			Actions.Click(Friendly);
			Actions.Click("OverlayCanvas/ModalPanel(Clone)/FriendlyModal(Clone)/BottomPanel/BetPanel/BetButtonRight");
			Actions.Click("OverlayCanvas/ModalPanel(Clone)/FriendlyModal(Clone)/BottomPanel/HostButton");
			Assert.True(world.Replied("createFriendlyMessage"));
			Assert.True(PhotonNetwork.inRoom);
			ClanMessages hosted = world.Gm.gameData.clanData.clanMessages.Find(m => m.type == 5 && m.clanMessageID > 0);
			Assert.Equal((PhotonNetwork.room.Name, 100), (hosted.roomID, hosted.betAmount));
			Assert.Contains("Text: " + Translation.GetText("j-cancel"), Actions.Shown(Friendly));

			Actions.Click(Friendly);
			Assert.True(world.Replied("deleteFriendlyMessages"));
			Assert.False(PhotonNetwork.inRoom);
			Assert.DoesNotContain(world.Stored()["clanData"]["clanMessages"], m => (int)m["type"] == 5);

			// A direct friendly to a member, from the member's profile (the clan's leaderboard row), then withdrawn.
			JObject member = Job12Friend.Guest(world.Server, "Guest Member");
			Job12Friend.As(world.Server, member, "postaction", "acceptClanTagInvite", "clanTag", world.Gm.gameData.clanData.clanTag);
			const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
			Actions.Click("OverlayCanvas/ClubOverlay/ClubHeading/ClubHeading-Default/Club-InfoButton");
			Assert.True(Actions.Until(() => GameObject.Find(Modal + "LeaderboardClanModal/BottomPanel/PlayersScrollView/ModalHitboxes/HitboxRow2") != null, 10), "leaderboard");
			Actions.Click(Modal + "LeaderboardClanModal/BottomPanel/PlayersScrollView/ModalHitboxes/HitboxRow2");
			Assert.True(world.Replied("viewProfile"));
			Actions.Click(Modal + "PlayerProfileModal(Clone)/BottomPanel/ScrollView/PlayerProfilePanel/PlayerProfile-GameInviteButton");
			Actions.Click(Modal + "FriendlyModal(Clone)/BottomPanel/HostButton");
			Assert.True(world.Replied("directFriendly"));
			Assert.True(PhotonNetwork.inRoom);
			JToken asked = Job12Friend.Guest(world.Server, "Guest Member")["gameData"]["activeDirectFriendlyRequest"];
			Assert.Equal((PhotonNetwork.room.Name, world.Gm.gameData.clubData.customerID), ((string)asked["roomID"], (int)asked["customerID"]));
			Actions.Click(Modal + "FriendlyModal(Clone)/LoadingPanel/LoadingCancelButton");
			Assert.True(world.Replied("cancelDirectFriendly"));
			Assert.False(PhotonNetwork.inRoom);
			Assert.Equal(0, (int)Job12Friend.Guest(world.Server, "Guest Member")["gameData"]["activeDirectFriendlyRequest"]["customerID"]);
		}
	}

	[Fact]
	public void ADirectFriendlyFromAnotherClubIsRejectedFromItsInvite()
	{
		// A club past its starting pack and tutorial (J5's steps) that has collected today's daily login pack (J14's
		// steps), so that the next start opens no modal over the invite.
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			const string Modal = "OverlayCanvas/ModalPanel(Clone)/ActivityModal/";
			Actions.Click("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/UpdatesButton");
			Actions.Click(Modal + "TabsPanel/DailyLoginsButton");
			Actions.Click(Modal + "BottomPanel/DailyLoginContent/Day1");
			Assert.True(Actions.Until(() => world.Gm.gameData.claimedDailyLoginToday == 1, 10), "daily login collected");
			Job05NewClub.RevealPack();

			int me = world.Gm.gameData.clubData.customerID;
			JObject friend = Job12Friend.Guest(world.Server, "Guest Friend");
			Job12Friend.As(world.Server, friend, "postaction", "directFriendly", "requestedCid", me.ToString(), "betAmount", "0", "roomID", "friend-room");

			// The app opened again: the request comes with the start and its invite shows.
			Assert.True(world.Start(false));
			Assert.True(Actions.Until(() => Actions.Shown("GeneralCanvas/PopDownInvite").Contains("PlayerName: Club " + friend["CustomerData"]["CustomerID"]), 15), "invite shown");
			Actions.Click("GeneralCanvas/PopDownInvite/FriendlyMatchCancelButton");

			Assert.True(world.Replied("rejectDirectFriendly"));
			Assert.Equal(0, (int)world.Stored()["activeDirectFriendlyRequest"]["customerID"]);
			Assert.Null(GameObject.Find("GeneralCanvas/PopDownInvite"));
		}
	}
}
