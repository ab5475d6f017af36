using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

// A training game against the bot, run by the game's own engine. A bot game has no match server:
// the client is the master (mpData.isMaster) and cMatch computes every state itself.
public class MatchEngineTests
{
	const int Seed = 2;
	readonly ITestOutputHelper output;

	public MatchEngineTests(ITestOutputHelper output)
	{
		this.output = output;
	}

	[Fact]
	public void TrainingGameAgainstTheBotReachesFullTimeWithAScore()
	{
		SeController se = StartTrainingMatch("Guest M");
		GameManager gm = se.gm;
		Assert.Equal("Match", SceneManager.GetActiveScene().name);
		Assert.True(gm.gameData.mpData.isBotMatch && gm.gameData.mpData.isMaster);
		cMatch match = se.sm.match;

		// As SeController.Update drives the engine, one frame at a time, until the engine's own
		// rules end the match.
		int frames = 0;
		while (match.engineState != 210 && frames < 20000)
		{
			Frames.Step();
			se.time = match.update(se.time, true, Time.deltaTime);
			frames++;
		}
		int home = match.matchStats.teams["home"].score;
		int away = match.matchStats.teams["away"].score;
		output.WriteLine("full time after " + frames + " frames, match time " + se.time + ": " + home + "-" + away + " period " + match.currentPeriod);
		Assert.Equal(210, match.engineState);
		Assert.Equal(1, match.finished);
		Assert.True(match.teams["away"].isBot);
		Assert.True(home + away > 0);		// this seed's match has a goal
		// Either the clock ran out or a goal decided it (a golden goal, or the fifth goal); a draw
		// only after the golden goal minute.
		Assert.True(match.clock == 0f || home != away);
		Assert.True(home != away || match.currentPeriod == 1);
		// Every goal is one the engine scored and registered for a player.
		int registered = 0;
		foreach (cTeamStats team in match.matchStats.teams.Values)
		{
			foreach (List<cScorerInfo> goals in team.scorerInfo)
			{
				registered += goals == null ? 0 : goals.Count;
			}
		}
		Assert.Equal(home + away, registered);

		// The bot game's end, which no server sends, is taken from the engine's score.
		Frames.Step();
		MPData result = gm.gameData.mpData;
		Assert.True(result.matchEnd);
		Assert.Equal(home, result.finalHomeScore);
		Assert.Equal(away, result.finalAwayScore);
		Assert.Equal(home > away ? MatchResult.Win : home < away ? MatchResult.Loss : MatchResult.None, result.result);
	}

	// A training game against the bot, set up as the game does up to the engine: the server
	// stand-in's guest club (platformId names it) with the seed's players and a data pack for their
	// names, the Match scene as far as the engine reaches into it, and the engine as
	// SeController.Start makes it. Job03MatchControlsTests plays its matches from here too.
	internal static SeController StartTrainingMatch(string platformId)
	{
		// The club as the server stand-in makes a guest, with the seed's players and a data pack
		// for their names.
		GameManager gm = TestWorld.NewGameManager();
		var server = new GameServer.Server();
		JObject guest = server.Handle(new Dictionary<string, string> {
			{"postaction", "getguest"}, {"platformid", platformId}, {"lang", "English"}
		});
		InitialDataDownload initial = JsonUtility.FromJson<InitialDataDownload>(guest.ToString());
		gm.gameData = initial.gameData;
		gm.configData = initial.configData;
		gm.gameData.SetTacticsDataFromDeck(gm.gameData.tacticsDataDecks[gm.gameData.clubData.deckIDInUse - 1]);
		JObject pack = server.Handle(new Dictionary<string, string> {
			{"postaction", "getDataPack"}, {"sessionid", (string)guest["SessionID"]}, {"dataPackID", "1"}
		});
		gm.setPlayerDataPack(pack["pack"].ToObject<DataPackData[]>(), 1, (string)pack["Name"], -1, 0, 0, 0);

		// The Match scene, as far as the engine reaches into it: the objects cMatch looks up and the
		// match controller (its Start and Update need the whole scene, so it stays disabled).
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

		GameObject multiplayer = new GameObject("Multiplayer");
		multiplayer.AddComponent<PhotonMultiplayer>().StartTrainingGame();
		Frames.Step();

		// As SeController.Start sets the engine up: the fixture from the game data, the engine, and
		// a model for each player.
		SeController se = GameObject.Find("PitchHolder").GetComponent<SeController>();
		se.gm = gm;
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
		// The engine's seed is the time of day; from kick-off on, play follows the seed of the state.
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
