using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J13: leaderboards, by taps from the host's start: the menu's leaderboards button opens the modal
// (ModalController.ShowLeaderboardModal) whose tabs Clan.DrawFacebookLeaderboard draws: friends (nobody is
// signed in to Facebook, so the connect prompt, then, past its Continue, the friends list), search (searchFriends,
// a row a club found) and challenge (the friends list again, to pick one). The clubs found are guests. And the clan
// modal's league table, its pack tab.
public class Job13LeaderboardTests
{
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/FriendsModal/";

	[Fact]
	public void TheLeaderboardTabsDrawTheFriendsAndTheClubsFound()
	{
		using (JobWorld w = JobWorld.SignedIn()) {
			var guests = new[] { "Guest B", "Guest C" }.Select(id => Job12Friend.Guest(w.Server, id)).ToList();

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

			// B, found by its name, is sent a friend request from its profile and accepts it on its device; at the
			// club's next start the friends tab ranks B.
			int b = (int)guests[0]["CustomerData"]["CustomerID"];
			Assert.True(Actions.Click(Modal + "TabsPanel/SearchTabButton"));
			Assert.True(Actions.Type(Modal + "SearchPanel/InputField", "Club " + b));
			Assert.True(Actions.Click(Modal + "SearchPanel/SearchButton"));
			Assert.True(Actions.Until(() => GameObject.Find(Modal + "BottomPanel/SearchListScrollView/FriendsPanel/FriendsRow(Clone)") != null, 5), "B found");
			Assert.True(Actions.Click(Modal + "BottomPanel/SearchListScrollView/FriendsPanel/FriendsRow(Clone)"));
			Assert.True(Actions.Until(() => GameObject.Find("PlayerProfilePanel/PlayerProfile-FriendRequestBtn") != null, 5), "B's profile");
			Assert.True(Actions.Click("PlayerProfilePanel/PlayerProfile-FriendRequestBtn"));
			Assert.True(w.Replied("friendRequest"));
			Job12Friend.As(w.Server, guests[0], "postaction", "acceptFriendRequest", "invitedCustomerID", w.Gm.gameData.clubData.customerID.ToString());
			// B makes a clan after that: its row names the clan B is in now.
			Job12Friend.As(w.Server, guests[0], "postaction", "createClan", "createClanName", "Dock Road", "clanTrophies", "0", "clanType", "1");
			Assert.True(w.Start(freshDevice: false));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.True(Actions.Click("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/LeaderboardsButton"));
			Assert.True(Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel/SocialPanel/ConnectContainer/SkipLoginButton"));
			Assert.True(Actions.Click(Modal + "TabsPanel/FriendsButton"));
			Assert.Equal(new[] { "RankText: 1.", "NameText: Club " + b, "ClanText: Dock Road" }, Actions.Shown(Modal + "BottomPanel/FriendsScrollView").Where(t => t.StartsWith("RankText") || t.StartsWith("NameText") || t.StartsWith("ClanText")));
		}
	}

	// The clan modal's pack tab (ModalController.ShowClanLeaderboard, PACK_TAB): the members ranked by their goals in
	// the goal count (a member who joined after it began shows "-", below), the clan's total and its league pack's
	// progress (Clan.DrawClanLeaguePack); the info tab brings the members back. The clan is made by taps; a second
	// club (a guest) joins it by its tag a second later. Goals come from matches over the match service: none here.
	[Fact]
	public void TheClansLeagueTabRanksItsMembersByGoals()
	{
		const string Clan = "OverlayCanvas/ModalPanel(Clone)/LeaderboardClanModal/";
		const string Create = "GameCanvas/ScreenScroller/ClubsScreen/Club-NotInClubScreen/Club-CreateClub/";
		using (JobWorld w = JobWorld.SignedIn()) {
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.True(Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/CreateClubTab"));
			Assert.True(Actions.Type(Create + "Club-NameInput", "Night Owls"));
			Assert.True(Actions.Click(Create + "Club-CreateClubButton"));
			Assert.True(Actions.Until(() => w.Gm.gameData.clanData.clanID > 0, 10), "clan created");
			Actions.Wait(1);
			JObject member = Job12Friend.Guest(w.Server, "Guest Member");
			Job12Friend.As(w.Server, member, "postaction", "acceptClanTagInvite", "clanTag", w.Gm.gameData.clanData.clanTag);

			Assert.True(Actions.Click("OverlayCanvas/ClubOverlay/ClubHeading/ClubHeading-Default/Club-InfoButton"));
			Assert.True(Actions.Until(() => GameObject.Find(Clan + "BottomPanel/ClanInfoPanel") != null, 10), "clan modal");
			Assert.True(Actions.Click(Clan + "TabsPanel/PackButton"));
			List<string> rows = Actions.Shown("ModalCanvas/ModalContents");
			List<string> pack = Actions.Shown(Clan + "BottomPanel/LeaguePackPanel");
			Assert.Equal(new[] {
				"RankText: 1.", "NameText: Club " + w.Gm.gameData.clubData.customerID, "ClanRoleText: " + Translation.GetText("manager"), "PointsText: 0",
				"RankText: 2.", "NameText: Club " + (int)member["CustomerData"]["CustomerID"], "ClanRoleText: " + Translation.GetText("coach"), "PointsText: -",
			}, rows);
			// The seed's league pack: 13 levels, the first full at 10 goals, giving +20 cash and +5 XP.
			Assert.Equal(new[] {
				"LeaguePackTitle: " + Translation.GetText("league-pack"), "LeaguePackTotalGoals: " + Translation.GetText("string-total-goals") + ": 0",
				"CardAmount: 0/13", "ProgAmount: 0 / 10", "EndsInText: " + Translation.GetText("league-pack-ends-in"),
				"Rewards Text: " + Translation.GetText("league-pack-next-reward"), "Coin Total: +20", "Card Total: +5",
			}, pack);
			Assert.Null(GameObject.Find(Clan + "BottomPanel/ClanInfoPanel"));

			Assert.True(Actions.Click(Clan + "TabsPanel/InfoButton"));
			Assert.Null(GameObject.Find(Clan + "BottomPanel/LeaguePackPanel"));
			Assert.Contains("MembersText: 2 / 50", Actions.Shown(Clan + "BottomPanel/ClanInfoPanel"));
			Assert.Contains("Text: " + Translation.GetText("invite-friends"), Actions.Shown("ModalCanvas/ModalContents"));
		}
	}
}
