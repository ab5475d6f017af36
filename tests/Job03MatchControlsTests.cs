using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// J3, controlling a match: in a training game the client is the master and runs the engine, so
// the user's pitch actions have to reach the engine's players as their input.
public class Job03MatchControlsTests
{
	readonly ITestOutputHelper output;

	public Job03MatchControlsTests(ITestOutputHelper output)
	{
		this.output = output;
	}

	// In the seeded match the user's side (home) first has the ball in open play with player 4.
	const int Holder = 4;
	const int Receiver = 3;

	[Fact]
	public void TappingATeamMateInATrainingGamePassesHimTheBall()
	{
		// The user's side is not the bot: left alone, its player on the ball only dribbles, and
		// loses the ball to the bot.
		Assert.Equal("away", NextOnBall(false).Key);

		// Tapping a team-mate sends the targeted pass as the tap-to-pass input does, and the
		// engine plays it to him.
		KeyValuePair<string, int> next = NextOnBall(true);
		Assert.Equal("home", next.Key);
		Assert.Equal(Receiver, next.Value);
	}

	[Fact]
	public void RunsAndTacklesFollowTheEngineRules()
	{
		SeController se = StartTrainingMatch();
		cMatch match = se.sm.match;
		PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
		cTeam home = match.teams["home"];
		cPlayer runner = home.players[2];
		cPlayer stroller = home.players[3];
		cPlayer tackler = home.players[5];

		// While the user's side has the ball, a run of 20 m is taken on, but a run of 5 m and a
		// tackle are dropped.
		PlayUntil(se, () => match.teamInPlay == "home" && match.playerOnBall == Holder && match.engineState == 1);
		v3d from = runner.getPosition(0);
		v3d target = new v3d(from.vx + 20f, from.vy, 0f);
		v3d strollFrom = stroller.getPosition(0);
		mp.SendActionMessage(PitchActionsHandler.ACTION_RUN, 2, 0, target.vx, target.vy, 0, -1);
		mp.SendActionMessage(PitchActionsHandler.ACTION_RUN, 3, 0, strollFrom.vx + 5f, strollFrom.vy, 0, -1);
		mp.SendActionMessage(PitchActionsHandler.ACTION_TACKLE, 5, -1, 0, 0, 0, -1);
		NextState(se);
		Assert.NotNull(runner.playerInput);
		v3d runEnd = runner.run.sections[runner.run.numSections - 1].pos;
		output.WriteLine("run from " + v3d.dist(from, target) + " m to " + v3d.dist(runEnd, target) + " m of its target");
		Assert.True(v3d.dist(runEnd, target) < 10f);
		Assert.Null(stroller.playerInput);
		Assert.Null(tackler.playerInput);
		Assert.False(tackler.independent);

		// Once the bot has the ball, a tackle sends the user's nearest player sliding in.
		PlayUntil(se, () => match.teamInPlay == "away" && match.playerOnBall > 1 && match.engineState == 1);
		cPlayer slider = home.players[home.getClosePlayer(match.ball.getPosition(0), 0)];
		Assert.False(slider.independent);
		mp.SendActionMessage(PitchActionsHandler.ACTION_TACKLE, slider.playerNum, -1, 0, 0, 0, -1);
		NextState(se);
		Assert.True(slider.independent);
		Assert.Equal(indyTypes.SLIDING, slider.indyType);
	}

	// Plays the training match until the holder has the ball in open play, taps the receiver
	// there if asked to, and says who has the ball next.
	KeyValuePair<string, int> NextOnBall(bool tapReceiver)
	{
		SeController se = StartTrainingMatch();
		cMatch match = se.sm.match;
		Assert.False(match.teams["home"].isBot);
		Func<bool> holderOnBall = () => match.teamInPlay == "home" && match.playerOnBall == Holder && match.engineState == 1;
		PlayUntil(se, holderOnBall);
		if (tapReceiver)
		{
			GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>()
				.AddTargettedPass(Vector2.zero, match.playerOnBall, Receiver, 0, -1, 0, 0);
			Assert.NotNull(match.teams["home"].players[Holder].playerInput);
		}
		PlayUntil(se, () => !holderOnBall());
		output.WriteLine((tapReceiver ? "tap: " : "no tap: ") + match.teamInPlay + " " + match.playerOnBall + " has the ball at " + se.time);
		return new KeyValuePair<string, int>(match.teamInPlay, match.playerOnBall);
	}

	// As SeController.Update drives the engine, a frame at a time.
	static void PlayUntil(SeController se, Func<bool> done)
	{
		for (int frames = 0; !done(); frames++)
		{
			Assert.True(frames < 5000);
			Frames.Step();
			se.time = se.sm.match.update(se.time, true, Time.deltaTime);
		}
	}

	// Until the engine has computed its next state, where it applies the players' input.
	static void NextState(SeController se)
	{
		float stateTime = se.sm.match.currentState.time;
		PlayUntil(se, () => se.sm.match.currentState.time != stateTime);
	}

	// The training game of MatchEngineTests, with the user's side at home.
	static SeController StartTrainingMatch()
	{
		SeController se = MatchEngineTests.StartTrainingMatch("Guest C");
		se.IsHome = true;
		return se;
	}
}
