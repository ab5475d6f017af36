using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J9: a manager level point spent on the manager screen (GameManager.DrawManagerScreen, the screen's
// plus button -> setManagerLevelUnlocks), as the server stores it.
public class Job09ManagerLevelTests
{
	const string Passing = "OverlayCanvas/ManagerLevelUpScreen/AttributeBoostPanel/ManagerPanelAttributesBoost/PlayerModal-PassingOutter/Plus";

	static void Click(string path)
	{
		GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void APointSpentOnPassingIsStored()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			GameManager gm = world.Gm;
			gm.managerLevelUpScreen = JobWorld.ManagerLevelScreenPrefab();
			gm.DrawManagerScreen(gm.gameData.clubData.level);
			Assert.Equal(1, gm.GetAvailableManagerLevelPoints());

			Click(Passing);

			Assert.True(world.Replied("setManagerLevelUnlocks"));
			int[] unlocks = { 0, 0, 1, 0, 0, 0, 0 };
			Assert.Equal(unlocks, gm.gameData.managerLevelUnlocksData);
			Assert.Equal(unlocks, world.Stored()["managerLevelUnlocksData"].Values<int>());
			Assert.Equal("0 / 1", GameObject.Find("OverlayCanvas/ManagerLevelUpScreen/PtsPanel/PtsTotal").GetComponent<Text>().text);
		}
	}

	// With no point left, the plus button sends nothing and says so.
	[Fact]
	public void WithNoPointLeftNothingIsSent()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			JobWorld.Toasts();
			GameManager gm = world.Gm;
			gm.managerLevelUpScreen = JobWorld.ManagerLevelScreenPrefab();
			gm.DrawManagerScreen(gm.gameData.clubData.level);
			Click(Passing);
			Assert.True(world.Replied("setManagerLevelUnlocks"));

			Click(Passing);

			Assert.True(JobWorld.ToastShown(Translation.GetText("all-attribute-boost")));
			world.Replied("setManagerLevelUnlocks", 2, 500);
			Assert.Equal(1, world.Count("setManagerLevelUnlocks"));
			Assert.Equal(new[] { 0, 0, 1, 0, 0, 0, 0 }, world.Stored()["managerLevelUnlocksData"].Values<int>());
		}
	}
}
