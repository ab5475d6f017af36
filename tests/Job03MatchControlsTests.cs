using UnityEngine;
using Xunit;

// J3, controlling a match: in a training game started from the menu by taps, a pass to a team-mate. The pitch
// finds the tapped player by a raycast, which is not rebuilt here, so the tap is followed from the handler it
// reaches (PitchActionsHandler.AddTargettedPass); in a bot game the client runs the engine, and the pass
// becomes the engine's input for the player on the ball.
public class Job03MatchControlsTests
{
	[Fact]
	public void InATrainingGameATapToPassBecomesTheInputOfThePlayerOnTheBall()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			Assert.True(Actions.Click("TrainingMatchButton"));
			Assert.True(Actions.Click("OverlayCanvas/ModalPanel(Clone)/GenericModal/BottomPanel/YesButton"));
			SeController se = null;
			Assert.True(Actions.Until(() => GameObject.Find("PitchHolder") != null
				&& (se = GameObject.Find("PitchHolder").GetComponent<SeController>()).sm != null, 10));
			cMatch match = se.sm.match;
			cTeam user = match.teams[se.IsHome ? "home" : "away"];
			Assert.False(user.isBot);

			// In open play with the user's side on the ball, the tap on a team-mate passes to him.
			Assert.True(JobWorld.StepUntil(() => match.teamInPlay == user.homeAway && match.engineState == 1 && match.playerOnBall > 1, 30000));
			int holder = match.playerOnBall;
			Assert.Null(user.players[holder].playerInput);
			GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>().AddTargettedPass(Vector2.zero, holder, holder == 2 ? 3 : 2, 0, -1, 0, 0);
			Assert.NotNull(user.players[holder].playerInput);
		}
	}
}
