using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J5, by taps on the squad screen: a player who is not in the lineup (from a shop pack) is put in it through
// his card's Use option and the lineup card he replaces (Tactics.tacticsSwapPlayer, tacticsDoSwapPlayer ->
// saveLineup), the formation is stepped on (FormationButtonRight -> saveLineup) and the second deck taken into
// use (DeckButton2Dud -> Tactics.changeDeck -> saveDeck); the server's club holds each. Drags need raycasts;
// the card options are the tap path the code offers.
public class Job05SquadTests
{
	const string Squad = Job05NewClub.Squad;

	[Fact]
	public void ASwapTheFormationAndTheDeckAreTappedAndStored()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			GameData data = world.Gm.gameData;
			Assert.True(Actions.Do("click " + Job05NewClub.ShopPacks + "/Shop-PackSlot1"));
			Job05NewClub.RevealPack();
			int[] lineup = data.tacticsData.lineup.ToArray();
			PlayerData newcomer = data.playerData.First(p => Array.IndexOf(lineup, p.playerDataID) < 0);
			int box = newcomer.positionID == 1 ? 0 : 4;
			string card = Squad + "/SquadList/squad" + newcomer.playerDataID;

			Assert.True(Actions.Do("click " + card));
			// The card's options: the info look, or the upgrade look where the player has the cards for it.
			string options = card + "/Tactic-Opt-Box/DropDownSquad" + (GameObject.Find(card + "/Tactic-Opt-Box/DropDownSquadInfo(Clone)") != null ? "Info" : "Upgrade") + "(Clone)";
			Assert.True(Actions.Do("click " + options + "/CardTemplateUseButton"));
			Assert.True(Actions.Do("click " + Squad + "/TacticsPitchTemplate/playerbox" + box + "/tactics" + lineup[box]));

			Assert.Equal(1, world.Count("saveLineup"));
			lineup[box] = newcomer.playerDataID;
			Assert.Equal(lineup, data.tacticsData.lineup);
			Assert.NotNull(GameObject.Find(Squad + "/TacticsPitchTemplate/playerbox" + box + "/tactics" + newcomer.playerDataID));
			Assert.Equal(lineup, world.Stored()["tacticsDataDecks"][0]["lineup"].Values<int>());

			Assert.True(Actions.Do("click FormationButtonRight"));
			Assert.Equal(2, world.Count("saveLineup"));
			Assert.Equal(Util.getFormationName(2), GameObject.Find("FormationText").GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal(2, (int)world.Stored()["tacticsDataDecks"][0]["formationID"]);

			Assert.True(Actions.Do("click " + Squad + "/TacticsPitchTemplate/DeckSelection/DeckButton2Dud"));
			Assert.True(Actions.Until(() => world.Count("saveDeck") == 1, 5));
			JObject stored = world.Stored();
			Assert.Equal(2, (int)stored["clubData"]["deckIDInUse"]);
			Assert.True(JToken.DeepEquals(stored["tacticsDataDecks"][1], stored["tacticsData"]));
			Assert.Equal(stored["tacticsData"]["lineup"].Values<int>(), data.tacticsData.lineup);
			Assert.Equal(lineup, stored["tacticsDataDecks"][0]["lineup"].Values<int>());
		}
	}
}
