using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J5: the lineup changed on the squad screen, saved (GameManager.SaveTactics -> saveLineup), and the deck
// in use changed (SaveDeckInUse -> saveDeck), as the server stores them. Tactics' own swap first moves the
// cards drawn in the squad screen's player boxes, which the menu built by the host does not draw, so the
// test makes the change Tactics makes to the lineup (through Tactics.GetTacticsData) and calls its save.
public class Job05SquadTests
{
	[Fact]
	public void ASwappedLineupAndTheDeckInUseAreStored()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			GameManager gm = world.Gm;
			TacticsData tactics = Tactics.GetTacticsData(gm);
			int[] swapped = tactics.lineup.ToArray();
			swapped[1] = tactics.lineup[2];
			swapped[2] = tactics.lineup[1];
			tactics.lineup = swapped.ToArray();
			tactics.formationID = 3;

			gm.SaveTactics();

			Assert.True(world.Replied("saveLineup"));
			Assert.Equal(swapped, gm.gameData.tacticsDataDecks[0].lineup);
			JObject stored = world.Stored();
			Assert.Equal(swapped, stored["tacticsDataDecks"][0]["lineup"].Values<int>());
			Assert.Equal(3, (int)stored["tacticsDataDecks"][0]["formationID"]);

			gm.gameData.clubData.deckIDInUse = 2;
			gm.SaveDeckInUse();

			Assert.True(world.Replied("saveDeck"));
			stored = world.Stored();
			Assert.Equal(2, (int)stored["clubData"]["deckIDInUse"]);
			Assert.True(JToken.DeepEquals(stored["tacticsDataDecks"][1], stored["tacticsData"]));
		}
	}
}
