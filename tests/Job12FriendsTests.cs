using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J12: friends and linking a device, through the game's Clan, SocketClient, CodeModal and EnterLinkCodeModal.
public class Job12FriendsTests
{
	[Fact]
	public void AFriendRequestIsStoredForTheOtherGuestAndOnceAcceptedTheFriendListHasThem()
	{
		using (var w = new JobWorldB()) {
			var other = w.Guest("Guest Other");
			int otherID = (int)other["CustomerData"]["CustomerID"];
			GameObject button = JobWorldB.Need("AddFriendButton"), hitbox = JobWorldB.Need("AddFriendHitbox");

			Clan.instance.addFriend(otherID, button.transform, hitbox.transform);

			Assert.True(w.StepUntilServed("friendRequest"));
			// The other guest signs in again and finds the request (a new session).
			other = w.Guest("Guest Other");
			var invites = other["gameData"]["friendInviteData"];
			Assert.Equal(w.Gm.gameData.clubData.customerID, (int)invites.Single()["SenderCustomerID"]);
			Assert.False(button.activeSelf);

			w.As(other, "postaction", "acceptFriendRequest", "invitedCustomerID", w.Gm.gameData.clubData.customerID.ToString());
			Clan.instance.socket.SendFriendList();

			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.friendsList != null && w.Gm.gameData.friendsList.Length == 1));
			Assert.Equal(otherID, w.Gm.gameData.friendsList[0].CustomerID);
		}
	}

	// The first device shows a link code (CodeModal); the second, a new install, enters it (EnterLinkCodeModal)
	// and restarts signed in to the first device's account. The code is used up: a third install cannot use it.
	[Fact]
	public void ALinkCodePairsASecondDeviceToTheFirstAccountOnce()
	{
		using (var w = new JobWorldB()) {
			int first = w.Gm.gameData.clubData.customerID;
			JobWorldB.NeedAll("CodeText", typeof(Text), "CountdownLabel", typeof(Text), "CodeModal", typeof(CodeModal));
			Assert.True(w.StepUntilServed("setlinkcode"));
			string code = GameObject.Find("CodeText").GetComponent<Text>().text;
			Assert.Matches("^[1-9][0-9]{8}$", code);

			Assert.Equal(first, EnterCode(w, code));
			Assert.NotEqual(first, EnterCode(w, code));
		}
	}

	// A new install on this device enters the code; the customer signed in once the reply is handled.
	static int EnterCode(JobWorldB w, string code)
	{
		w.Restart();
		int own = w.Gm.gameData.clubData.customerID;
		int attempts = w.CountOf("attemptlinkdevice");
		JobWorldB.NeedAll("SubmitLinkCode", typeof(Button), "CodeInput", typeof(InputField), "EnterLinkCodeModal", typeof(EnterLinkCodeModal));
		Frames.Step();
		GameObject.Find("CodeInput").GetComponent<InputField>().text = code;
		GameObject.Find("SubmitLinkCode").GetComponent<Button>().onClick.Invoke();
		Assert.True(w.StepUntilServed("attemptlinkdevice", attempts + 1));
		// A pairing restarts the game (a new GameManager signs in); a refusal leaves it as it was.
		JobWorldB.StepUntil(() => GameManager.Instance() != w.Gm && JobWorldB.SignedIn(), 3000);
		return GameManager.Instance().gameData.clubData.customerID;
	}
}
