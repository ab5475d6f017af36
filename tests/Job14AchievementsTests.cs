using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J14: the daily login, the Way of the Arena's node rewards and the achievements list, from the host's start by taps.
public class Job14AchievementsTests
{
	const string Options = "click GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/";
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";

	// The activity modal's daily login tab collects today's pack; the Way of the Arena opens from the menu and a tap
	// on the first node's cash (reached by every club) claims it once.
	[Fact]
	public void TheDailyLoginPackAndAReachedArenaNodeAreClaimedByTaps()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			Assert.True(Actions.Until(Scenes.MenuIsUp, 10));
			GameData data = world.Gm.gameData;

			Assert.True(Actions.Do(Options + "UpdatesButton"));
			Assert.True(Actions.Do("click " + Modal + "ActivityModal/TabsPanel/DailyLoginsButton"));
			Assert.Contains("Text: " + Translation.GetText("string-time-Day") + " 1", Actions.Shown(Modal + "ActivityModal/BottomPanel/DailyLoginContent"));
			Assert.True(Actions.Do("click " + Modal + "ActivityModal/BottomPanel/DailyLoginContent/Day1"));
			Assert.True(Actions.Until(() => world.Gm.gameData.claimedDailyLoginToday == 1, 5), "daily login collected");
			Assert.Equal(1, world.Gm.gameData.dailyLoginCount);
			Assert.Null(GameObject.Find(Modal + "ActivityModal"));

			Assert.True(Actions.Do("click GameCanvas/ScreenScroller/MainScreen/Panel/WayOfArenaButton"));
			Assert.True(Actions.Until(() => GameObject.Find("ArenaScroller/ArenaNode1/Info/Cash") != null, 5), "node drawn");
			Assert.Contains("CashAmount: +20", Actions.Shown("ArenaScroller/ArenaNode1"));
			int cash = world.Gm.gameData.clubData.cash;
			Assert.True(Actions.Do("click ArenaScroller/ArenaNode1/Info/Cash"));
			Assert.True(Actions.Until(() => world.Gm.gameData.arenaLevelCustomerData.Any(c => c.ArenaLevelID == 1 && c.claimed == 1), 5), "node claimed");
			Assert.Equal(cash + 20, world.Gm.gameData.clubData.cash);
			// The reward is gone from the node: there is nothing left to tap.
			Assert.False(Actions.Click("ArenaScroller/ArenaNode1/Info/Cash"));
			Assert.Equal(1, world.Count("claimarenanode"));
			JObject stored = world.Stored();
			Assert.Equal(world.Gm.gameData.clubData.cash, (int)stored["clubData"]["cash"]);
			Assert.Equal(1, (int)stored["dailyLoginCount"]);
		}
	}

	// The achievements list from the menu's button: an achievement not made yet shows its grey claim button, and
	// a tap on it shows the game's own toast; nothing is claimed.
	[Fact]
	public void AnAchievementNotMadeCannotBeClaimed()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			Assert.True(Actions.Until(Scenes.MenuIsUp, 10));

			Assert.True(Actions.Do(Options + "AchievementsButton"));
			Assert.Contains("TitleText: " + Translation.GetText("achievement-title"), Actions.Shown(Modal + "AchievementsModal"));
			Assert.True(Actions.Do("click " + Modal + "AchievementsModal/BottomPanel/AcievementScrollView/ModalHitboxes/HitboxRow1/GreyButton"));

			Assert.Contains("ToastText(Clone): " + Translation.GetText("achievements-earn-first"), Actions.Shown("ModalGeneralCanvas"));
			Assert.Equal(0, world.Count("achievementclaimed"));
		}
	}
}
