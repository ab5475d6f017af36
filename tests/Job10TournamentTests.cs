using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J10: tournaments, by taps from the host's start: the tournaments tab's rows (DrawTournamentScreen), a row's
// Join (joinTournament), the waiting screen and its Cancel (leaveOpenTournament), the poll (getTournamentData)
// that brings the tree, and the tree's button that leaves (leaveTournament) and claims the won cup's pack
// (claimTournamentPack). The other clubs of the cup are guests that post to the server stand-in themselves.
public class Job10TournamentTests
{
	const string Tab = "GameCanvas/ScreenScroller/ChallengeScreen/Tournaments/";
	const string CupOfFour = Tab + "ScrollView/TournamentsPanel/Tournament 0/EntryPanel/GreenButton";

	[Fact]
	public void JoinedLeftAndJoinedAgainTheCupIsWonAndItsPackClaimed()
	{
		using (JobWorld w = JobWorld.SignedIn()) {
			ClubData club = w.Gm.gameData.clubData;
			Assert.True(Actions.Click("GameCanvas/ScreenScroller/MainScreen/Panel/TournamentsButton"));
			Assert.Contains("TitleText: Cup of Four", Actions.Shown(Tab + "ScrollView/TournamentsPanel/Tournament 0"));

			Assert.True(Actions.Click(CupOfFour));
			Assert.True(Actions.Until(() => Actions.Shown(Tab + "WaitingForPlayersPanel").Any(t => t.EndsWith("(1 / 4)")), 5), "waiting for players");
			Assert.True(Actions.Click(Tab + "WaitingForPlayersPanel/CancelButton"));
			Assert.True(Actions.Until(() => GameObject.Find(CupOfFour) != null, 5), "back on the list");
			Assert.Equal(0, club.tournamentID);

			Assert.True(Actions.Click(CupOfFour));
			Assert.True(Actions.Until(() => club.tournamentID > 0, 5), "joined");
			// Three guests fill the cup and leave it before the poll: the club goes through both rounds.
			var guests = new[] { "Guest B", "Guest C", "Guest D" }.Select(id => Job12Friend.Guest(w.Server, id)).ToList();
			foreach (JObject guest in guests) Job12Friend.As(w.Server, guest, "postaction", "joinTournament", "tournamentTypeId", "1", "photonAddress", "");
			foreach (JObject guest in guests) Job12Friend.As(w.Server, guest, "postaction", "leaveTournament", "tournamentId", club.tournamentID.ToString());

			Assert.True(Actions.Until(() => GameObject.Find(Tab + "TournamentTreePanel/TournamentFinishedButton") != null, 8), "the tree with the prize button");
			List<string> tree = Actions.Shown(Tab + "TournamentTreePanel");
			Assert.Contains("HomeClubName: " + club.clubName, tree);
			Assert.Contains("Text: " + Translation.GetText("match-reward"), tree);
			int credits = (int)w.Stored()["clubData"]["credits"];
			int leaves = w.Count("leaveTournament");

			Assert.True(Actions.Click(Tab + "TournamentTreePanel/TournamentFinishedButton"));
			Assert.True(Actions.Until(() => w.Count("claimTournamentPack") == 1 && w.Count("leaveTournament") == leaves + 1, 5), "left, pack claimed");
			Actions.Wait(0.5f);
			Assert.NotNull(GameObject.Find(CupOfFour));
			Assert.Equal(0, (int)w.Stored()["clubData"]["tournamentID"]);
			Assert.Equal(credits + 100, (int)w.Stored()["clubData"]["credits"]);
		}
	}

	// Join tapped twice before the server answers: the server refuses the second, and the code's toast says so.
	[Fact]
	public void ASecondJoinIsRefusedWithTheCodesToast()
	{
		using (JobWorld w = JobWorld.SignedIn()) {
			Assert.True(Actions.Click("GameCanvas/ScreenScroller/MainScreen/Panel/TournamentsButton"));
			Assert.True(Actions.Click(CupOfFour));
			Assert.True(Actions.Click(CupOfFour));

			Assert.True(Actions.Until(() => Actions.Shown("GeneralCanvas").Contains("ToastText(Clone): " + Translation.GetText("error-leaderboard")), 5), "error toast");
			Assert.Equal(2, w.Count("joinTournament"));
			Assert.Equal(1, w.Gm.gameData.clubData.tournamentTypeID);
		}
	}
}
