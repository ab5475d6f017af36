using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J3, controlling a match, in a training game started from the menu by taps.
// The pass: the pitch finds the tapped player by a raycast, which is not rebuilt here, so the tap is followed from
// the handler it reaches (PitchActionsHandler.AddTargettedPass); in a bot game the client runs the engine, and the
// pass becomes the engine's input for the player on the ball.
// The tactics pause: the tactics button is put on screen (moved from x 2500) at a pausable state (the keeper holding
// the ball, a kick-off); its tap opens the tactics modal, a formation button changes the formation and the modal's
// Change button sends the new tactics, which the bot game answers by taking the pause off.
// The ability button: shown for the player on the ball, its tap (MatchAbilityButton's listener) sends the ability
// for the player closest to the ball, which a bot game makes that player's input.
public class Job03MatchControlsTests
{
	const string TacticsButton = "MatchCanvas/HomeMatchSlots/PlayerCardBar/ChangeTacticsButton";
	const string Modal = "MatchCanvas/TacticsCanvas/TacticsBackground/Modal";
	const string Ability = "MatchCanvas/HomeMatchSlots/AbilityButtons/Button";

	static SeController TrainingGame()
	{
		Assert.True(Actions.Click("TrainingMatchButton"));
		Assert.True(Actions.Click("OverlayCanvas/ModalPanel(Clone)/GenericModal/BottomPanel/YesButton"));
		SeController se = null;
		Assert.True(Actions.Until(() => GameObject.Find("PitchHolder") != null
			&& (se = GameObject.Find("PitchHolder").GetComponent<SeController>()).sm != null, 10));
		return se;
	}

	static float X(string path)
	{
		return GameObject.Find(path).GetComponent<RectTransform>().anchoredPosition.x;
	}

	[Fact]
	public void InATrainingGameATapToPassBecomesTheInputOfThePlayerOnTheBall()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			SeController se = TrainingGame();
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

	[Fact]
	public void InATrainingGameTheAbilityButtonsTapBecomesTheInputOfAPlayer()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			SeController se = TrainingGame();
			cTeam user = se.sm.match.teams[se.IsHome ? "home" : "away"];
			RectTransform button = GameObject.Find(Ability).GetComponent<RectTransform>();

			// The button comes up (from y -500) for a player with an ability (here Vision, a pass ability); when,
			// depends on the bot's play.
			Assert.True(Actions.Until(() => button.anchoredPosition.y != -500, 120));
			Assert.True(Actions.Click(Ability));
			Assert.Contains(user.players.Values, p => p.playerInput != null && p.playerInput.actionType == PitchActionsHandler.ACTION_ABILITY);
		}
	}

	[Fact]
	public void InATrainingGameTheTacticsPauseChangesTheFormationByTaps()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			SeController se = TrainingGame();
			GameManager gm = GameManager.Instance();
			Assert.Equal(2500, X(TacticsButton));

			// The button comes on screen at a pausable state and stays there between frames, for a tap.
			Assert.True(Actions.Until(() => X(TacticsButton) != 2500, 60));
			Assert.True(se.tacticsPausable);
			Assert.True(Actions.Click(TacticsButton));
			Assert.True(se.tacticsPause);
			Assert.Equal(0, X("MatchCanvas/TacticsCanvas"));
			Assert.True(GameObject.Find(Modal + "/BottomPanel/PauseTimer").GetComponent<PauseTimerController>().IsCounting());
			// The pitch's circles name each player's position (the keeper's GK), none unknown.
			List<string> circles = Actions.Shown("MatchCanvas/TacticsCanvas").Where(t => t.StartsWith("Position: ")).ToList();
			Assert.Contains("Position: " + Translation.GetText("posdesc-short-gk").ToUpper(), circles);
			Assert.DoesNotContain("Position: " + Translation.GetText("unknown").ToUpper(), circles);

			int formation = gm.gameData.matchTacticsData.formationID;
			int other = formation == 1 ? 2 : 1;
			Assert.True(Actions.Click(Modal + "/BottomPanel/FormationButtons/Formation" + (other - 1)));
			Assert.Equal(other, gm.gameData.matchTacticsData.formationID);
			Assert.True(Actions.Click(Modal + "/ChangeTacticsButton"));
			Assert.Equal(2500, X("MatchCanvas/TacticsCanvas"));
			Assert.False(se.tacticsPause);
			Assert.Equal(other, gm.gameData.matchTacticsData.formationID);
		}
	}
}
