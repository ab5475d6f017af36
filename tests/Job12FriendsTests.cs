using System.Linq;
using Xunit;

// J12: friends and linking a device, from the host's start by taps on the menu's objects.
public class Job12FriendsTests
{
	// Two clubs ask to be friends while the club is away; back in the game, Facebook's sign-in gives nothing and
	// the friends tab says so, the news tab takes one request and refuses the other, the new friend's profile
	// removes it, the other club is found by name and asked, and the club's share code is asked for.
	[Fact]
	public void FriendRequestsAreAnsweredAFriendRemovedAnotherAskedAndTheShareCodeFetched()
	{
		using (JobWorld w = new JobWorld()) {
			Assert.True(w.Start());
			int own = w.Gm.gameData.clubData.customerID;
			var b = Job12Friend.Guest(w.Server, "Guest B");
			var c = Job12Friend.Guest(w.Server, "Guest C");
			foreach (var guest in new[] { b, c }) {
				Job12Friend.As(w.Server, guest, "postaction", "friendRequest", "invitedCustomerID", own.ToString());
			}
			int bID = (int)b["CustomerData"]["CustomerID"], cID = (int)c["CustomerData"]["CustomerID"];
			string cName = (string)c["gameData"]["clubData"]["clubName"];
			Assert.True(w.Start(freshDevice: false));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.Equal(own, w.Gm.gameData.clubData.customerID);
			const string S = Job12Friend.Social;

			Assert.True(Actions.Do("click " + S + "SocialPanel/ConnectContainer/FacebookConnectPanel/Button"));
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			Assert.True(Job12Friend.Shows(S + "SocialPanel/ConnectContainer", Translation.GetText("facebook-friends")));

			Assert.True(Actions.Do("click GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/UpdatesButton"));
			Assert.True(Job12Friend.Shows("ModalCanvas/ModalContents/NewsContents(Clone)", Translation.GetText("friend-request").Replace("{Person From Name}", cName)));
			Assert.True(Actions.Do("click InfoPanel/FriendRequestRowHitBox(Clone)/Heading/AcceptButton"));
			Assert.True(Actions.Do("click InfoPanel/FriendRequestRowHitBox(Clone)/Heading/RejectButton"));
			Assert.True(Actions.Until(() => w.Count("acceptFriendRequest") == 1 && w.Count("rejectFriendRequest") == 1, 5));
			Assert.Equal(new[] { bID }, w.Gm.gameData.friendsList.Select(f => f.CustomerID));
			Assert.True(Actions.Do("click ActivityModal/TopPanel/ModalTopPanel/CloseButton"));

			Assert.True(Actions.Do("click " + S + "SocialPanel/ConnectContainer/SkipLoginButton"));
			Assert.True(Actions.Do("click " + S + "BottomPanel/FriendsScrollView/FriendsPanel/FacebookFriend-" + bID));
			Assert.True(Actions.Do("click PlayerProfilePanel/PlayerProfile-FriendRemoveBtn"));
			Assert.True(Actions.Until(() => w.Count("friendRemoval") == 1, 5));
			Assert.Empty(w.Gm.gameData.friendsList);

			// The search tab, opened twice, searches once a tap.
			Assert.True(Actions.Do("click GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/SocialTabs/FriendsSearchTabButton"));
			Assert.True(Actions.Do("click GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/SocialTabs/FriendsSearchTabButton"));
			Assert.True(Actions.Do("type " + S + "SocialSearch/InputField " + cName));
			Assert.True(Actions.Do("click " + S + "SocialSearch/SearchButton"));
			Assert.True(Actions.Do("click " + S + "BottomPanel/SearchListScrollView/FriendsPanel/FriendsRow(Clone)"));
			Assert.True(Actions.Do("click PlayerProfilePanel/PlayerProfile-FriendRequestBtn"));
			Assert.True(Actions.Until(() => w.Count("friendRequest") == 3, 5));
			Assert.Equal(1, w.Count("searchFriends"));
			Assert.True(Job12Friend.Shows("ModalGeneralCanvas", Translation.GetText("friend-request-sent")));
			var invites = Job12Friend.Guest(w.Server, "Guest C")["gameData"]["friendInviteData"];
			Assert.Equal(own, (int)invites.Single()["SenderCustomerID"]);

			Assert.True(Actions.Do("click " + S + "SocialPanel/UserConnectedContainer/InviteButton"));
			Assert.True(Actions.Until(() => w.Count("getFriendShareCode") == 1, 5));
		}
	}

	// Settings, Link Device, this is the old device: the code modal shows the code the server was given.
	static string ShowLinkCode(JobWorld w)
	{
		Assert.True(Actions.Do("click " + Job12Friend.Settings));
		Assert.True(Actions.Do("click " + Job12Friend.LinkDevice));
		Assert.True(Actions.Do("click OldDevice"));
		Assert.True(Actions.Until(() => w.Count("setlinkcode") == 1, 5));
		return Actions.Shown("LinkCodeModal(Clone)/CodePanel/CodeText").Single().Substring("CodeText: ".Length);
	}

	// Settings, Link Device, this is the new device: the code typed in and submitted.
	static void EnterLinkCode(JobWorld w, string code)
	{
		int attempts = w.Count("attemptlinkdevice");
		Assert.True(Actions.Do("click " + Job12Friend.Settings));
		Assert.True(Actions.Do("click " + Job12Friend.LinkDevice));
		Assert.True(Actions.Do("click NewDevice"));
		Assert.True(Actions.Do("type CodeInput " + code));
		Assert.True(Actions.Do("click SubmitLinkCode"));
		Assert.True(Actions.Until(() => w.Count("attemptlinkdevice") == attempts + 1, 5));
	}

	// The second device, a new install, takes the code and restarts signed in to the first device's club.
	[Fact]
	public void ALinkCodeShownOnOneDeviceSignsASecondDeviceInToItsClub()
	{
		using (JobWorld w = JobWorld.SignedIn()) {
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			int first = w.Gm.gameData.clubData.customerID;
			string code = ShowLinkCode(w);
			Assert.Matches("^[1-9][0-9]{8}$", code);

			Assert.True(w.Start(freshDevice: true));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.NotEqual(first, w.Gm.gameData.clubData.customerID);
			EnterLinkCode(w, code);
			Assert.True(Actions.Until(() => Scenes.MenuIsUp() && w.Gm.gameData.clubData.customerID == first, 10));
		}
	}

	// A wrong code: the server refuses it and the game says so.
	[Fact]
	public void AWrongLinkCodeIsRefusedWithTheGamesMessage()
	{
		using (JobWorld w = JobWorld.SignedIn()) {
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			int own = w.Gm.gameData.clubData.customerID;
			EnterLinkCode(w, "111111111");
			Assert.True(Actions.Until(() => Job12Friend.Shows("GeneralCanvas", Translation.GetText("link-wrong-code")), 2));
			Assert.Equal(own, w.Gm.gameData.clubData.customerID);
		}
	}
}
