using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J14: achievements, the Way of the Arena's node rewards and the daily login, through the game's GameManager and DailyLogin against the server stand-in.
public class Job14AchievementsTests
{
	[Fact]
	public void AnAchievementMadeIsClaimedOnceForItsCredits()
	{
		using (var w = new JobWorldB()) {
			GameManager gm = w.Gm;
			Achievement teamPlayer = new Achievements().List[Achievement.type.TeamPlayer];
			int credits = w.ServerCredits();

			gm.AchievementAchieved(Achievement.type.TeamPlayer);
			Assert.True(JobWorldB.StepUntil(() => gm.gameData.achievementsData.Any(a => a.achievementType == 1)), "achievement made");
			gm.AchievementAchieved(Achievement.type.TeamPlayer);
			GameObject button = JobWorldB.Need("GreenButton", typeof(Button));
			gm.AchievementClaimed(button, teamPlayer);
			Assert.True(JobWorldB.StepUntil(() => gm.gameData.achievementsData.Single(a => a.achievementType == 1).claimed == 1), "claimed");
			gm.AchievementClaimed(button, teamPlayer);
			Assert.True(w.StepUntilServed("achievementclaimed", 2));

			Assert.Equal(1, w.CountOf("achievementmade"));
			Assert.Equal(credits + teamPlayer.CreditsReward, w.ServerCredits());
		}
	}

	[Fact]
	public void AReachedArenaNodesRewardIsClaimedInTheWayOfTheArena()
	{
		using (var w = new JobWorldB()) {
			GameManager gm = w.Gm;
			// A new club has reached the first node (the seed's lowest NodeLevel is 0).
			ArenaLevelData node = gm.configData.arenaLevelData.OrderBy(n => n.NodeLevel).First();
			Assert.True(gm.gameData.clubData.gamePoints >= node.NodeLevel);
			int cash = gm.gameData.clubData.cash;

			// As the menu's button: gotoWayOfArena opens the scene, whose nodes PodiumData draws.
			JobWorldB.Need("WayOfArena", typeof(gotoWayOfArena));
			gotoWayOfArena.instance.goToWayofArena();
			Assert.True(JobWorldB.StepUntil(() => GameObject.Find("ArenaNode" + node.ArenaLevelID)?.transform.Find("Info/NodeNumber").GetComponent<Text>().text == node.ArenaLevelID.ToString()), "node drawn");
			Assert.True(GameObject.Find("ArenaNode" + node.ArenaLevelID).transform.Find("Info/Cash").gameObject.activeSelf);

			gm.ClaimArenaNode(node.ArenaLevelID);
			Assert.True(JobWorldB.StepUntil(() => gm.gameData.arenaLevelCustomerData.Any(c => c.ArenaLevelID == node.ArenaLevelID && c.claimed == 1)), "claim stored");
			Assert.Equal(cash + node.Cash, gm.gameData.clubData.cash);
			Assert.False(GameObject.Find("ArenaNode" + node.ArenaLevelID).transform.Find("Info/Cash").gameObject.activeSelf);
			// The server keeps the claim: a second one is refused.
			Assert.Equal(0, (int)w.As(new JObject { ["SessionID"] = w.Session }, "postaction", "claimarenanode", "nid", node.ArenaLevelID.ToString())["success"]);
		}
	}

	[Fact]
	public void TheDailyLoginPackIsClaimedAndCountsTheDay()
	{
		using (var w = new JobWorldB()) {
			GameManager gm = w.Gm;
			int day = gm.gameData.dailyLoginCount;
			int cards = gm.gameData.playerData.Sum(p => p.levelProgress);

			new DailyLogin(JobWorldB.Need("DailyLoginModal")).CollectDailyLogin(1);

			Assert.True(JobWorldB.StepUntil(() => gm.gameData.claimedDailyLoginToday == 1), "daily login claimed");
			Assert.Equal(day + 1, gm.gameData.dailyLoginCount);
			Assert.True(gm.gameData.playerData.Sum(p => p.levelProgress) > cards);
		}
	}
}
