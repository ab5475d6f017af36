using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

// J3, controlling a match: in a training game the client is the master and runs the engine, so
// the user's pitch actions have to reach the engine's players as their input.
public class Job03MatchControlsTests
{
	const int Seed = 2;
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

	// A training game as MatchEngineTests sets it up: the server stand-in's guest club, the Match
	// scene as far as the engine reaches into it, and the engine as SeController.Start makes it.
	SeController StartTrainingMatch()
	{
		GameManager gm = TestWorld.NewGameManager();
		var server = new GameServer.Server();
		JObject guest = server.Handle(new Dictionary<string, string> {
			{"postaction", "getguest"}, {"platformid", "Guest C"}, {"lang", "English"}
		});
		InitialDataDownload initial = JsonUtility.FromJson<InitialDataDownload>(guest.ToString());
		gm.gameData = initial.gameData;
		gm.configData = initial.configData;
		gm.gameData.SetTacticsDataFromDeck(gm.gameData.tacticsDataDecks[gm.gameData.clubData.deckIDInUse - 1]);
		JObject pack = server.Handle(new Dictionary<string, string> {
			{"postaction", "getDataPack"}, {"sessionid", (string)guest["SessionID"]}, {"dataPackID", "1"}
		});
		gm.setPlayerDataPack(pack["pack"].ToObject<DataPackData[]>(), 1, (string)pack["Name"], -1, 0, 0, 0);

		SceneManager.Register("Match", () => {
			new GameObject("MatchCanvas");
			new GameObject("MatchActions").AddComponent<PitchActionsHandler>();
			new GameObject("EffectsController").AddComponent<PitchEffects>();
			SeController c = new GameObject("PitchHolder").AddComponent<SeController>();
			c.enabled = false;
			Scenes.Fill(c);
			c.mac = new GameObject("AudioPlayer").AddComponent<MatchAudioController>();
			Scenes.Fill(c.mac);
			c.goalPopup.AddComponent<Animator>();
			Child(c.goalPopup, "Text", typeof(Text), typeof(Outline));
			c.popUpGameText.AddComponent<Animator>();
			Child(c.popUpGameText, "Title", typeof(Text));
			Child(c.popUpGameText, "Subtitle", typeof(Text));
			c.ballObj = new GameObject("BallSprite");
			Child(c.ballObj, "ParticlesBallTrail", typeof(ParticleSystem));
		});
		new GameObject("Multiplayer").AddComponent<PhotonMultiplayer>().StartTrainingGame();
		Frames.Step();

		SeController se = GameObject.Find("PitchHolder").GetComponent<SeController>();
		se.gm = gm;
		se.IsHome = true;
		gm.startMatch();
		se.sm = new cSoccerEngine(7529, gm);
		se.sm.match.setController(se);
		cMatch match = se.sm.match;
		foreach (cTeam team in match.teams.Values)
		{
			foreach (cPlayer p in team.playerCache.Values)
			{
				p.currentObject = new GameObject(team.homeAway + p.playerNum);
				Child(p.currentObject, "Model", typeof(Animator), typeof(IKControl));
			}
		}
		match.currentState.nextSeed = Seed;
		se.team1Keeper = match.teams["home"].playerCache[1].currentObject;
		se.team2Keeper = match.teams["away"].playerCache[1].currentObject;
		return se;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject child = new GameObject(name, components);
		child.transform.SetParent(parent.transform, false);
		return child;
	}
}
