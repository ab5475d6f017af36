using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

// J2, a match against the bot: a training game started from the menu is played by the Match
// scene itself (SeController's own Start sets the engine up and its Update drives it) to full
// time, the end screen, and the Continue that posts the result and goes back to the menu.
public class Job02TrainingMatchTests
{
	const int Seed = 2;
	readonly ITestOutputHelper output;

	public Job02TrainingMatchTests(ITestOutputHelper output)
	{
		this.output = output;
	}

	[Fact]
	public void TrainingGameFromTheMenuPlaysToTheResultAndBackToTheMenu()
	{
		using (JobWorld world = new JobWorld())
		{
			Assert.True(world.Start());
			Assert.True(JobWorld.StepUntil(Scenes.MenuIsUp));
			GameManager gm = world.Gm;
			GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().StartTrainingGame();

			// The match controller is made by the scene and starts the engine in its Start.
			SeController se = null;
			for (int i = 0; i < 500 && (se == null || se.sm == null); i++)
			{
				Frames.Step();
				GameObject pitch = GameObject.Find("PitchHolder");
				se = pitch == null ? null : pitch.GetComponent<SeController>();
			}
			Assert.Equal("Match", SceneManager.GetActiveScene().name);
			Assert.True(se != null && se.enabled && se.sm != null);
			cMatch match = se.sm.match;
			// The engine's seed is the time of day; from kick-off on, play follows the seed of the state.
			match.currentState.nextSeed = Seed;

			// Frames until the bot game's end is stored, at four times the speed: every clock of the
			// match runs on Time.deltaTime.
			MPData mp = gm.gameData.mpData;
			int frames = 0;
			Time.timeScale = 4f;
			try
			{
				while (!mp.matchEnd && frames < 10000)
				{
					Frames.Step();
					frames++;
				}
			}
			finally
			{
				Time.timeScale = 1f;
			}
			int home = match.matchStats.teams["home"].score;
			int away = match.matchStats.teams["away"].score;
			output.WriteLine("full time after " + frames + " frames, match time " + se.time + ": " + home + "-" + away);
			Assert.True(mp.matchEnd);
			Assert.Equal(1, match.finished);
			Assert.True(match.teams["away"].isBot);
			Assert.True(home + away > 0);		// this seed's match has a goal
			Assert.Equal(home, mp.finalHomeScore);
			Assert.Equal(away, mp.finalAwayScore);
			Assert.Equal(home > away ? MatchResult.Win : home < away ? MatchResult.Loss : MatchResult.None, mp.result);

			// The end screen, once the last replay has played, shows the score; its Continue posts
			// matchEndData, and the answer takes the game back to the menu, drawn again.
			GameObject screen = null;
			for (int i = 0; i < 1000 && screen == null; i++)
			{
				Frames.Step();
				screen = GameObject.Find("MatchCanvas/EndMatchScreen(Clone)");
			}
			Assert.NotNull(screen);
			Assert.Equal(home.ToString(), screen.transform.Find("HomePanel/HomeScore").GetComponent<Text>().text);
			Assert.Equal(away.ToString(), screen.transform.Find("AwayPanel/AwayScore").GetComponent<Text>().text);
			screen.transform.Find("BottomPanel/ContinueButton").GetComponent<Button>().onClick.Invoke();
			Assert.True(world.Replied("matchEndData"));
			Assert.True(JobWorld.StepUntil(() => SceneManager.GetActiveScene().name == "GeneratedMenu"
				&& GameObject.Find("MainScreen/MainContents/UserInfo/Info/Name") != null
				&& GameObject.Find("MainScreen/MainContents/UserInfo/Info/Name").GetComponent<Text>().text == gm.gameData.clubData.clubName));
			Assert.False(gm.inMatch);
			// The loading screen goes once the menu is drawn again.
			Assert.True(JobWorld.StepUntil(Scenes.MenuIsUp));
		}
	}

	// A new club's tutorial game, started as the Play button and the starting pack start it, is
	// skipped with the match's skip button: TutorialUI.SkipTutorial posts skipTutorial and the
	// club comes back with its tutorial complete.
	[Fact]
	public void ANewClubsTutorialGameIsSkippedAndTheServerStoresTheTutorialComplete()
	{
		using (JobWorld world = new JobWorld())
		{
			Assert.True(world.Start());
			Assert.True(JobWorld.StepUntil(Scenes.MenuIsUp));
			GameManager gm = world.Gm;
			Assert.Equal(0, gm.gameData.clubData.tutorialComplete);
			GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>().StartTutorialGame(gm.gameData.clubData.tutorialWins, 0);

			// The match hides the skip button as it sets up, and shows it five seconds later in a
			// first tutorial game.
			Assert.True(JobWorld.StepUntil(() => GameObject.Find("MatchInitializer") != null && GameObject.Find("SkipTutorialButton") == null));
			GameObject skip = null;
			Assert.True(JobWorld.StepUntil(() => (skip = GameObject.Find("SkipTutorialButton")) != null));
			Assert.Equal("Match", SceneManager.GetActiveScene().name);
			Assert.True(gm.gameData.mpData.isInteractiveTutorial);
			skip.GetComponent<Button>().onClick.Invoke();

			Assert.True(world.Replied("skipTutorial"));
			Assert.Equal(0, world.Count("matchEndData"));
			Assert.Equal(1, gm.gameData.clubData.tutorialComplete);
			Assert.Equal(1, (int)world.Stored()["clubData"]["tutorialComplete"]);
		}
	}
}
