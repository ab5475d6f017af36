using System.Linq;
using UnityEngine;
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
}
