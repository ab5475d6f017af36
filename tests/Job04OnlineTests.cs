using System.Collections.Generic;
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
	const string Play = "GameCanvas/ScreenScroller/MainScreen/Panel/PlayButton";

	static JObject Post(JobWorld world, params string[] fields)
	{
		var form = new Dictionary<string, string>();
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		return world.Server.Handle(form);
	}

	[Fact]
	public void ALadderSearchFromThePlayButtonEndsOnItsTimeoutWithItsMessage()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			// A new club's first game is the tutorial; its skip button brings the menu back with the tutorial done.
			Actions.Click(Play);
			// The match hides its skip button as it sets up and shows it a few seconds later.
			Assert.True(Actions.Until(() => GameObject.Find("MatchInitializer") != null && GameObject.Find("SkipTutorialButton") == null, 15), "tutorial game");
			Assert.True(Actions.Until(() => GameObject.Find("SkipTutorialButton") != null, 10), "skip button");
			Actions.Click("SkipTutorialButton");
			Assert.True(Actions.Until(() => world.Gm.gameData.clubData.tutorialComplete == 1 && GameObject.Find(Play) != null, 15), "menu back");
			Actions.Wait(1);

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
		using (JobWorld world = JobWorld.SignedIn()) {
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
			JObject member = Post(world, "postaction", "getguest", "platformid", "Guest Member", "lang", "English");
			Post(world, "postaction", "acceptClanTagInvite", "clanTag", world.Gm.gameData.clanData.clanTag, "sessionid", (string)member["SessionID"]);
			const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
			Actions.Click("OverlayCanvas/ClubOverlay/ClubHeading/ClubHeading-Default/Club-InfoButton");
			Assert.True(Actions.Until(() => GameObject.Find(Modal + "LeaderboardClanModal/BottomPanel/PlayersScrollView/ModalHitboxes/HitboxRow2") != null, 10), "leaderboard");
			Actions.Click(Modal + "LeaderboardClanModal/BottomPanel/PlayersScrollView/ModalHitboxes/HitboxRow2");
			Assert.True(world.Replied("viewProfile"));
			Actions.Click(Modal + "PlayerProfileModal(Clone)/BottomPanel/ScrollView/PlayerProfilePanel/PlayerProfile-GameInviteButton");
			Actions.Click(Modal + "FriendlyModal(Clone)/BottomPanel/HostButton");
			Assert.True(world.Replied("directFriendly"));
			Assert.True(PhotonNetwork.inRoom);
			JToken asked = Post(world, "postaction", "getguest", "platformid", "Guest Member", "lang", "English")["gameData"]["activeDirectFriendlyRequest"];
			Assert.Equal((PhotonNetwork.room.Name, world.Gm.gameData.clubData.customerID), ((string)asked["roomID"], (int)asked["customerID"]));
			Actions.Click(Modal + "FriendlyModal(Clone)/LoadingPanel/LoadingCancelButton");
			Assert.True(world.Replied("cancelDirectFriendly"));
			Assert.False(PhotonNetwork.inRoom);
			Assert.Equal(0, (int)Post(world, "postaction", "getguest", "platformid", "Guest Member", "lang", "English")["gameData"]["activeDirectFriendlyRequest"]["customerID"]);
		}
	}

	[Fact]
	public void ADirectFriendlyFromAnotherClubIsRejectedFromItsInvite()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			int me = world.Gm.gameData.clubData.customerID;
			JObject friend = Post(world, "postaction", "getguest", "platformid", "Guest Friend", "lang", "English");
			Post(world, "postaction", "directFriendly", "requestedCid", me.ToString(), "betAmount", "0", "roomID", "friend-room", "sessionid", (string)friend["SessionID"]);

			// The app opened again: the request comes with the start and its invite shows.
			Assert.True(world.Start(false));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.Contains("PlayerName: Club " + friend["CustomerData"]["CustomerID"], Actions.Shown("GeneralCanvas/PopDownInvite"));
			Actions.Click("GeneralCanvas/PopDownInvite/FriendlyMatchCancelButton");

			Assert.True(world.Replied("rejectDirectFriendly"));
			Assert.Equal(0, (int)world.Stored()["activeDirectFriendlyRequest"]["customerID"]);
			Assert.Null(GameObject.Find("GeneralCanvas/PopDownInvite"));
		}
	}
}
