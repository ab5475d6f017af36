using System.Linq;
using Xunit;

// J12: friends and linking a device, from the host's start by taps on the menu's objects.
public class Job12FriendsTests
{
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
			Assert.True(Actions.Until(() => Job12Friend.Shows("GeneralCanvas", "That code is not valid."), 2));
			Assert.Equal(own, w.Gm.gameData.clubData.customerID);
		}
	}
}
