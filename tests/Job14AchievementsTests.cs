using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J14: achievements and the daily login, through the game's GameManager and DailyLogin against the server stand-in.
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
