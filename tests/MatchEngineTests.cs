using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

// A bot game run by the game's own engine: the client is the master (no match server), so cMatch
// computes each state itself.
public class MatchEngineTests
{
	readonly ITestOutputHelper output;

	public MatchEngineTests(ITestOutputHelper output)
	{
		this.output = output;
	}

	[Fact]
	public void TrainingGameAgainstTheBotReachesFullTimeWithAScore()
	{
		GameManager gm = TestWorld.NewGameManager();
		var server = new GameServer.Server();
		JObject guest = server.Handle(new Dictionary<string, string> {
			{"postaction", "getguest"}, {"platformid", "Guest M"}, {"lang", "English"}
		});
		InitialDataDownload initial = JsonUtility.FromJson<InitialDataDownload>(guest.ToString());
		gm.gameData = initial.gameData;
		gm.configData = initial.configData;
		// No translation file is part of the project: every text shows its key.
		Translation.translationDictionary = new System.Collections.Generic.Dictionary<string, string>();
		gm.gameData.SetTacticsDataFromDeck(gm.gameData.tacticsDataDecks[gm.gameData.clubData.deckIDInUse - 1]);
		// The players' names come from a data pack, as after choosing one.
		JObject pack = server.Handle(new Dictionary<string, string> {
			{"postaction", "getDataPack"}, {"sessionid", (string)guest["SessionID"]}, {"dataPackID", "1"}
		});
		gm.setPlayerDataPack(pack["pack"].ToObject<DataPackData[]>(), 1, (string)pack["Name"], -1, 0, 0, 0);

		SceneManager.Register("Match", () => {
			new GameObject("MatchActions").AddComponent<PitchActionsHandler>();
			new GameObject("EffectsController").AddComponent<PitchEffects>();
			new GameObject("PitchHolder").AddComponent<SeController>().enabled = false;
		});
		PhotonMultiplayer multiplayer = new GameObject("Multiplayer").AddComponent<PhotonMultiplayer>();
		multiplayer.StartTrainingGame();
		Frames.Step();
		Assert.True(gm.gameData.mpData.isMaster);

		// As SeController.Start sets the engine up.
		SeController se = GameObject.Find("PitchHolder").GetComponent<SeController>();
		se.gm = gm;
		gm.startMatch();
		se.sm = new cSoccerEngine(7529, gm);
		se.sm.match.setController(se);
		cMatch match = se.sm.match;

		// As SeController.Update drives it, one frame at a time.
		int frames = 0;
		while (match.engineState != 210 && frames < 200000)
		{
			Frames.Step();
			se.time = match.update(se.time, true, Time.deltaTime);
			frames++;
			if (frames % 500 == 0) output.WriteLine(frames + " t=" + se.time + " clock=" + match.clock + " state=" + match.engineState + " score " + match.matchStats.teams["home"].score + "-" + match.matchStats.teams["away"].score);
		}
		output.WriteLine(frames + " t=" + se.time + " clock=" + match.clock + " state=" + match.engineState + " score " + match.matchStats.teams["home"].score + "-" + match.matchStats.teams["away"].score);
		Assert.Equal(210, match.engineState);
	}
}
