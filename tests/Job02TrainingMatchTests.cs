using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

// J2, matches against the bot, by taps: a new club's Play starts its tutorial game (MPButton), which the Match
// scene plays to full time; its end screen's Continue posts matchEndData, the server stores the tutorial complete
// and the menu comes back with the training button, whose confirm modal's Yes starts a training game, played to
// the end screen, whose Continue posts matchEndData and brings the menu back. Or the tutorial is skipped with its
// skip button (skipTutorial). A match's clocks all run on Time.deltaTime: the tests speed time up.
public class Job02TrainingMatchTests
{
	const string Play = "GameCanvas/ScreenScroller/MainScreen/Panel/CareerButton";
	const string Info = "GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info";
	const float Speed = 16f;
	readonly ITestOutputHelper output;

	public Job02TrainingMatchTests(ITestOutputHelper output)
	{
		this.output = output;
	}

	[Fact]
	public void ANewClubPlaysItsTutorialGameToTheEndThenATrainingGameFromTheMenu()
	{
		using (var world = new JobWorld()) {
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			GameManager gm = world.Gm;
			Assert.Equal(0, gm.gameData.clubData.tutorialComplete);
			Assert.Null(GameObject.Find("TrainingMatchButton"));

			Assert.True(Actions.Click(Play));
			Assert.True(Actions.Until(() => SceneManager.GetActiveScene().name == "Match" && GameObject.Find("PitchHolder") != null, 10));
			Assert.True(gm.gameData.mpData.isInteractiveTutorial);
			PlayedToTheEnd("MatchCanvas/EndTutorialStageScreen(Clone)");
			Assert.Contains("Tutorial-ProgressText: 2 / 2", Actions.Shown("MatchCanvas/EndTutorialStageScreen(Clone)"));
			// The screen's stars come up one by one before the user goes on.
			Actions.Wait(2f);
			Assert.True(Actions.Click("MatchCanvas/EndTutorialStageScreen(Clone)/ContinueButton"));
			Assert.True(world.Replied("matchEndData"));
			Assert.Equal(0, world.Count("skipTutorial"));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.Equal(1, gm.gameData.clubData.tutorialComplete);
			Assert.Equal(1, (int)world.Stored()["clubData"]["tutorialComplete"]);
			Assert.Contains("Name: " + gm.gameData.clubData.clubName, Actions.Shown(Info));

			// Training: the button's confirm modal, its Yes, the match to the end screen and its Continue.
			Assert.True(Actions.Click("TrainingMatchButton"));
			Assert.NotNull(GameObject.Find("OverlayCanvas/ModalPanel(Clone)/GenericModal"));
			Assert.True(Actions.Click("OverlayCanvas/ModalPanel(Clone)/GenericModal/BottomPanel/YesButton"));
			Assert.True(Actions.Until(() => SceneManager.GetActiveScene().name == "Match" && GameObject.Find("PitchHolder") != null, 10));
			MPData mp = gm.gameData.mpData;
			Assert.True(mp.isTraining);
			PlayedToTheEnd("MatchCanvas/EndMatchScreen(Clone)");
			cMatch match = GameObject.Find("PitchHolder").GetComponent<SeController>().sm.match;
			int home = match.matchStats.teams["home"].score;
			int away = match.matchStats.teams["away"].score;
			output.WriteLine("training game: " + home + "-" + away + ", bot abilities " + match.abilityStates.FindAll(s => s.homeAway == "away").Count);
			// The bot played its players' abilities when its power allowed.
			Assert.Contains(match.abilityStates, s => s.homeAway == "away");
			// The keeper's shot stopping came into the engine from its attribute slot (the outfield players have none).
			Assert.Contains(match.teams["home"].playerCache.Values, p => p.playerSetup.shotStopping > 0);
			// The engine's rules ended it: the clock ran out or a goal decided it (a golden goal, or the fifth
			// goal), and every goal is one it registered for a player.
			Assert.Equal(1, match.finished);
			Assert.True(match.clock == 0f || home != away);
			// The clock's three minutes and at most one golden-goal minute were played, never a second one.
			Assert.True(match.frameClock < 180f + 2 * 60f);
			int registered = 0;
			foreach (cTeamStats team in match.matchStats.teams.Values) {
				foreach (var goals in team.scorerInfo) {
					registered += goals == null ? 0 : goals.Count;
				}
			}
			Assert.Equal(home + away, registered);
			Assert.True(mp.matchEnd);
			Assert.Equal(home, mp.finalHomeScore);
			Assert.Equal(away, mp.finalAwayScore);
			Assert.Equal(home > away ? MatchResult.Win : home < away ? MatchResult.Loss : MatchResult.None, mp.result);
			Assert.Contains("HomeScore: " + home, Actions.Shown("MatchCanvas/EndMatchScreen(Clone)/HomePanel"));
			Assert.Contains("AwayScore: " + away, Actions.Shown("MatchCanvas/EndMatchScreen(Clone)/AwayPanel"));
			Assert.True(Actions.Click("MatchCanvas/EndMatchScreen(Clone)/BottomPanel/ContinueButton"));
			Assert.True(world.Replied("matchEndData", 2));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.False(gm.inMatch);
			Assert.Contains("Name: " + gm.gameData.clubData.clubName, Actions.Shown(Info));
		}
	}

	// The tutorial game's skip button shows five seconds into a first tutorial game; it posts skipTutorial and
	// the club comes back with its tutorial complete.
	[Fact]
	public void ANewClubsTutorialGameIsSkippedAndTheServerStoresTheTutorialComplete()
	{
		using (var world = new JobWorld()) {
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			GameManager gm = world.Gm;

			Assert.True(Actions.Click(Play));
			Assert.True(Actions.Until(() => GameObject.Find("PitchHolder") != null, 10));
			Assert.Null(GameObject.Find("SkipTutorialButton"));
			Assert.True(Actions.Until(() => GameObject.Find("SkipTutorialButton") != null, 10));
			Assert.True(gm.gameData.mpData.isInteractiveTutorial);
			Assert.True(Actions.Click("SkipTutorialButton"));

			Assert.True(world.Replied("skipTutorial"));
			Assert.Equal(0, world.Count("matchEndData"));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			Assert.Equal(1, gm.gameData.clubData.tutorialComplete);
			Assert.Equal(1, (int)world.Stored()["clubData"]["tutorialComplete"]);
			Assert.NotNull(GameObject.Find("TrainingMatchButton"));
		}
	}

	/// <summary>Time sped up until the match's end screen (at path) shows; time back to normal.</summary>
	void PlayedToTheEnd(string path)
	{
		Time.timeScale = Speed;
		try {
			// Frames as fast as they run (not paced to the clock): time only passes quicker.
			Assert.True(JobWorld.StepUntil(() => GameObject.Find(path) != null, 60000));
		} finally {
			Time.timeScale = 1f;
		}
		output.WriteLine(path + " after " + Time.frameCount + " frames");
	}
}
