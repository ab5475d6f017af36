using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J5: the lineup changed on the squad screen (Tactics -> GameManager.SaveTactics -> saveLineup) and the
// deck in use changed (Tactics.changeDeck -> SaveDeckInUse -> saveDeck), as the server stores them.
public class Job05SquadTests
{
	[Fact]
	public void ASwapInTheLineupAndTheDeckInUseAreStored()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			GameManager gm = world.Gm;
			int[] lineup = gm.gameData.tacticsData.lineup.ToArray();

			gm.GetComponent<Tactics>().tacticsSwapPlayersInSlots(1, 2);

			Assert.True(world.Replied("saveLineup"));
			int[] swapped = lineup.ToArray();
			swapped[1] = lineup[2];
			swapped[2] = lineup[1];
			Assert.Equal(swapped, gm.gameData.tacticsData.lineup);
			JObject stored = world.Stored();
			Assert.Equal(swapped, stored["tacticsDataDecks"][0]["lineup"].Values<int>());

			gm.GetComponent<Tactics>().changeDeck(2);

			Assert.True(world.Replied("saveDeck"));
			stored = world.Stored();
			Assert.Equal(2, (int)stored["clubData"]["deckIDInUse"]);
			Assert.Equal(stored["tacticsDataDecks"][1]["lineup"].Values<int>(), stored["tacticsData"]["lineup"].Values<int>());
		}
	}
}
