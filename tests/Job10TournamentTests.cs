using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J10: tournaments, through the game's Tournaments against the server stand-in.
public class Job10TournamentTests
{
	[Fact]
	public void JoiningACupWaitsThenThePollBringsRoundOneWithTheClubsFixture()
	{
		using (var w = new JobWorldB()) {
			Tournaments t = JobWorldB.TournamentScreens();
			int customer = w.Gm.gameData.clubData.customerID;

			t.JoinTournament(1);

			Assert.True(JobWorldB.StepUntil(() => t.tournamentFixtures.Count > 0, 15000), "fixtures came");
			Assert.True(w.Gm.gameData.clubData.tournamentID > 0);
			Assert.Equal(1, w.Gm.gameData.clubData.tournamentTypeID);
			Assert.Equal(4, t.tournamentMembers.Count);
			Assert.Equal(2, t.tournamentFixtures.Count(f => f.round == 1));
			Assert.Single(t.tournamentFixtures, f => f.homeCustomerID == customer && f.fixtureState == 0);
		}
	}

	// The server refuses a club already in a cup: the reply is an error toast and the club keeps its cup.
	[Fact]
	public void ASecondJoinIsRefusedWithAToastAndTheFirstCupKept()
	{
		using (var w = new JobWorldB()) {
			Tournaments t = JobWorldB.TournamentScreens();
			t.JoinTournament(1);
			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.clubData.tournamentID > 0), "joined");
			int cup = w.Gm.gameData.clubData.tournamentID;

			t.JoinTournament(2);

			Assert.True(JobWorldB.StepUntil(() => GameObject.Find("GeneralCanvas").GetComponentsInChildren<Text>().Any(x => x.text == Translation.GetText("error-leaderboard"))), "error toast");
			Assert.Equal((cup, 1), (w.Gm.gameData.clubData.tournamentID, w.Gm.gameData.clubData.tournamentTypeID));
		}
	}
}
