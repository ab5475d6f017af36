using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// J9, by taps from the menu: the top bar's level opens the manager level screen (GameManager.DrawManagerScreen),
// whose plus button spends a point on an attribute (setManagerLevelUnlocks), as the server stores it.
public class Job09ManagerLevelTests
{
	const string TopBarLevel = "OverlayCanvas/TopBar2(Clone)/TopBarLayer1/TopBarLevelButtonImage";
	const string Attributes = "OverlayCanvas/ManagerLevelUpScreen/AttributeBoostPanel/ManagerPanelAttributesBoost/";
	const string Points = "OverlayCanvas/ManagerLevelUpScreen/PtsPanel";

	static JobWorld OnTheManagerScreen()
	{
		var world = new JobWorld();
		Assert.True(world.Start());
		Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
		Assert.True(Actions.Click(TopBarLevel));
		// A new club is at level 2: three points.
		Assert.Contains("PtsTotal: 3 / 3", Actions.Shown(Points));
		Assert.True(Actions.Click(Attributes + "PlayerModal-PassingOutter/Plus"));
		Assert.True(Actions.Until(() => Actions.Shown(Points).Contains("PtsTotal: 2 / 3"), 5));
		return world;
	}

	[Fact]
	public void APointSpentOnPassingIsStored()
	{
		using (JobWorld world = OnTheManagerScreen()) {
			int[] unlocks = { 0, 0, 1, 0, 0, 0, 0 };
			Assert.Equal(1, world.Count("setManagerLevelUnlocks"));
			Assert.Equal(unlocks, world.Gm.gameData.managerLevelUnlocksData);
			Assert.Equal(unlocks, world.Stored()["managerLevelUnlocksData"].Values<int>());
			Assert.Contains("PlayerModal-AttrManagerBoost: +1", Actions.Shown(Attributes + "PlayerModal-PassingOutter"));
		}
	}

	// With no point left, the plus button sends nothing and the code says so.
	[Fact]
	public void WithNoPointLeftNothingIsSent()
	{
		using (JobWorld world = OnTheManagerScreen()) {
			Assert.True(Actions.Click(Attributes + "PlayerModal-ShootingOutter/Plus"));
			Assert.True(Actions.Until(() => Actions.Shown(Points).Contains("PtsTotal: 1 / 3"), 5));
			Assert.True(Actions.Click(Attributes + "PlayerModal-PaceOutter/Plus"));
			Assert.True(Actions.Until(() => Actions.Shown(Points).Contains("PtsTotal: 0 / 3"), 5));
			int[] stored = world.Stored()["managerLevelUnlocksData"].Values<int>().ToArray();
			Assert.True(Actions.Click(Attributes + "PlayerModal-DribblingOutter/Plus"));

			Assert.Contains("ToastText(Clone): " + Translation.GetText("all-attribute-boost"), Actions.Shown("GeneralCanvas"));
			Actions.Wait(1f);
			Assert.Equal(3, world.Count("setManagerLevelUnlocks"));
			Assert.Equal(3, stored.Sum());
			Assert.Equal(stored, world.Stored()["managerLevelUnlocksData"].Values<int>());
		}
	}
}
