using System.Linq;
using UnityEngine;
using Xunit;

// J17: the app opened by links (DeepLinking, when the app comes to the front) and the push registration
// (PushNotifications), from the host's start: a friend's share code in a friend link makes that club a friend,
// a league link asks to join that league (it would wait below level 2), and the notification service's registration id reaches the server.
public class Job17NotificationsTests
{
	[Fact]
	public void LinksOpenTheAppAFriendLinkAddsTheInviterALeagueLinkAsksToJoinAndThePushIdIsSent()
	{
		using (JobWorld w = JobWorld.SignedIn()) {
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			var inviter = Job12Friend.Guest(w.Server, "Guest Inviter");
			string code = (string)Job12Friend.As(w.Server, inviter, "postaction", "getFriendShareCode")["code"];

			Assert.True(Actions.Do("link footballclash://add_friend?tag=" + code));
			Assert.True(Actions.Until(() => w.Gm.gameData.friendsList.Length == 1, 5));
			Assert.Equal((int)inviter["CustomerData"]["CustomerID"], w.Gm.gameData.friendsList[0].CustomerID);
			Assert.True(Job12Friend.Shows(Job12Friend.Social + "BottomPanel/FriendsScrollView", (string)inviter["gameData"]["clubData"]["clubName"]));

			// A new club here is at level 2, where a league link is handled at once: the game asks, and Yes joins by the tag.
			Assert.True(Actions.Do("link footballclash://join_league?tag=ABCD"));
			Assert.False(PlayerPrefs.HasKey("ASDFLKJASFD2321-O6000DLD1"));
			Assert.True(Actions.Click("OverlayCanvas/ModalPanel(Clone)/GenericModal/BottomPanel/YesButton"));
			Assert.True(w.Replied("acceptClanTagInvite"));

			Assert.True(Actions.Until(() => w.Count("pushdata") == 1, 5));
		}
	}
}
