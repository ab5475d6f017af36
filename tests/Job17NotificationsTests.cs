using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J17: deep links and rating the app, through the game's DeepLinking and RateAppManager against the server stand-in.
// (Push notifications cannot run here: nothing in the game calls PushNotifications.Startup, and the
// notification stand-in has no push provider, so no registration id is ever raised to send as pushdata.)
public class Job17NotificationsTests
{
	const string StoredLink = "ASDFLKJASFD2321-O6000DLD1";

	[Fact]
	public void AFriendInviteLinkMakesTheInviterAFriendAndIsUsedUp()
	{
		using (var w = new JobWorldB()) {
			var inviter = w.Guest("Guest Inviter");
			string code = (string)w.As(inviter, "postaction", "getFriendShareCode")["code"];
			PlayerPrefs.SetString(StoredLink, "footballclash://add_friend?tag=" + code);

			DeepLinking.HandleDeepLinks();

			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.friendsList != null && w.Gm.gameData.friendsList.Length == 1), "friend added");
			Assert.Equal((int)inviter["CustomerData"]["CustomerID"], w.Gm.gameData.friendsList[0].CustomerID);
			Assert.False(PlayerPrefs.HasKey(StoredLink));
		}
	}

	// A league link waits while the club is below level 2: it stays stored and nothing is sent.
	[Fact]
	public void ALeagueLinkStaysStoredBelowLevelTwo()
	{
		using (var w = new JobWorldB()) {
			Assert.Equal(1, w.Gm.gameData.clubData.level);
			PlayerPrefs.SetString(StoredLink, "footballclash://join_league?tag=ABCD");

			DeepLinking.HandleDeepLinks();

			Assert.Equal("footballclash://join_league?tag=ABCD", PlayerPrefs.GetString(StoredLink));
		}
	}

	[Fact]
	public void RatingTheAppWithAStarStopsTheDialogBeingOffered()
	{
		using (var w = new JobWorldB()) {
			foreach (string star in new[] { "First", "Second", "Third", "Fourth", "Fifth" }) {
				JobWorldB.NeedAll("RateModal/" + star + "StarWhite", typeof(Button), "RateModal/" + star + "StarGold", typeof(Button));
			}
			JobWorldB.NeedAll("RateModal/RateButton", typeof(Button), "RateModal/RateButton/Text", typeof(Text),
				"RateModal/DontAskButton", typeof(Button), "RateModal/DontAskButton/Text", typeof(Text),
				"RateModal/DPDesc/Text", typeof(Text), "RateModal/NotNowRate/Text", typeof(Text),
				"RateModal", typeof(RateAppManager));
			Frames.Step();

			GameObject.Find("FourthStarWhite").GetComponent<Button>().onClick.Invoke();
			Assert.Equal(new[] { true, true, true, true, false }, new[] { "First", "Second", "Third", "Fourth", "Fifth" }.Select(s => GameObject.Find("RateModal").transform.Find(s + "StarGold").gameObject.activeSelf));
			GameObject.Find("RateButton").GetComponent<Button>().onClick.Invoke();

			Assert.Equal(1, PlayerPrefs.GetInt("RATE_DONT_SHOW_STATUS"));
		}
	}
}
