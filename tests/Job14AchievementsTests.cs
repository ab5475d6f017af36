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

	// A club past its tutorial, at its next start of a day it has not collected, gets the activity modal on its daily
	// login tab by itself, which collects today's pack; the Way of the Arena opens from the menu and a tap on the
	// first node's cash (reached by every club) claims it once.
	[Fact]
	public void TheDailyLoginPackAndAReachedArenaNodeAreClaimedByTaps()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			Assert.Null(GameObject.Find(Modal + "ActivityModal"));
			Assert.True(world.Start(freshDevice: false));
			Assert.True(Actions.Until(() => Scenes.MenuIsUp() && GameObject.Find(Modal + "ActivityModal/BottomPanel/DailyLoginContent") != null, 15), "the daily login shown");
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

	// A squad card raised to level 3 in the upgrade scene makes the game post its achievement (SquadPlayerGood);
	// the achievements list then shows the row's green button, whose tap claims the reward once.
	[Fact]
	public void AnAchievementMadeByAnUpgradeIsClaimedOnceFromTheList()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			GameManager gm = world.Gm;

			// A cash bundle, for six cards of the transfer list's first player and two upgrades.
			Assert.True(Actions.Until(() => GameObject.Find("Shop-PlayerCard1/PlayerCard") != null, 15), "the transfer list");
			Assert.True(Actions.Click("OverlayCanvas/TopBar2(Clone)/TopBarLayer1/TopBarCoinImage"));
			Assert.True(Actions.Click("Shop-CashSlot1"));
			Assert.True(Actions.Until(() => world.Count("buycash") == 1, 5));

			int id = gm.gameData.transferData[0].playerDataID;
			Assert.True(Actions.Click("Shop-PlayerCard1/PlayerCard"));
			for (int n = 1; n <= 6; n++) {
				Assert.True(Actions.Click("PlayerCardShopModal/BuyPlayer/Image"));
				Assert.True(Actions.Until(() => world.Count("buyplayer") == n && GameObject.Find("PlayerCardShopModal/BuyPlayer/Image").GetComponent<Button>().interactable, 10));
			}
			Assert.True(Actions.Click("PlayerCardShopModal/TopPanel/ModalTopPanel/CloseButton"));
			for (int n = 0; n < 2; n++) {
				Assert.True(Actions.Click("tactics" + id));
				Assert.True(Actions.Click("tactics" + id + "/Tactic-Opt-Box/DropDownTacticsUpgrade(Clone)/CardTemplateInfoButton"));
				Assert.True(Actions.Click("PlayerCardModal(Clone)/CardTemplate-Footer/UpgradePlayerFooter(Clone)/ButtonPanel/PlayerModal-UpgradeBtn"));
				Assert.True(Actions.Until(() => GameObject.Find("UpgradeSceneManager") != null, 10));
				Assert.True(Job08PlayersTests.TapUntil(() => GameObject.Find("UpgradeSceneManager") == null, 15), "the upgrade scene closed");
			}
			Assert.Equal(3, gm.gameData.playerData.First(p => p.playerDataID == id).level);

			// The game's own post on its return to the menu, and the top toast its reply shows.
			Assert.True(Actions.Until(() => world.Count("achievementmade") == 1, 5), "achievement made");
			string name = Achievement.GetAchievementName(Achievement.type.SquadPlayerGood);
			Assert.True(Actions.Until(() => Actions.Shown("GeneralCanvas").Any(t => t.EndsWith(Translation.GetText("completed") + " " + name)), 5), "the top toast");

			// Its row's green button claims the reward the code gives (5 credits, 5 manager points): the next tier's row
			// comes up showing it (+5, +5). The claimed row and its button are gone: nothing is left to tap.
			int credits = gm.gameData.clubData.credits, points = gm.gameData.clubData.managerPoints;
			Assert.True(Actions.Do(Options + "AchievementsButton"));
			string green = Modal + "AchievementsModal/BottomPanel/AcievementScrollView/ModalHitboxes/HitboxRow" + (int)Achievement.type.SquadPlayerGood + "/GreenButton";
			Assert.True(Actions.Do("click " + green));
			string next = "AchievementsRows(Clone)/VisualRow" + (int)Achievement.type.ProfessionalPlayerGood + "/RewardsPanel";
			Assert.True(Actions.Until(() => Actions.Shown(next).Contains("CreditsTextToast: +5"), 5), "the reward shown");
			Assert.Contains("LevelTextToast: +5", Actions.Shown(next));
			Assert.Equal(credits + 5, gm.gameData.clubData.credits);
			Assert.Equal(points + 5, gm.gameData.clubData.managerPoints);
			Assert.False(Actions.Click(green));
			Assert.Equal(1, world.Count("achievementclaimed"));
			Assert.Equal(credits + 5, (int)world.Stored()["clubData"]["credits"]);
		}
	}
}
