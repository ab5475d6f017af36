/*
 * Both tests parse a server reply with JsonUtility, the way the game's callbacks do, and compare
 * the typed fields with the same values read from the reply as a JObject. A field name that the
 * game classes and the server disagree on therefore shows up as a mismatch. The first reply is
 * TestWorld's guest sign-in. The second comes from a GameServer.Server, signed in as a guest and
 * then asked to buy a pack with that session.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The game data read with JsonUtility from replies in the server's shape, as the game's callbacks read them.
public class GameDataReadTests
{
	[Fact]
	public void SignInReplyReadsIntoGameDataAndConfigData()
	{
		JObject reply = TestWorld.GuestReply();
		// As StartBackendSyncCallback reads it.
		InitialDataDownload initial = JsonUtility.FromJson<InitialDataDownload>(reply.ToString());

		Assert.Equal(1, initial.success);
		ClubData club = initial.gameData.clubData;
		// The club's customerID is compared with the one under the reply's top-level CustomerData,
		// not under clubData.
		Assert.Equal((int)reply["CustomerData"]["CustomerID"], club.customerID);
		Assert.Equal((string)reply["gameData"]["clubData"]["clubName"], club.clubName);
		Assert.Equal((int)reply["gameData"]["clubData"]["credits"], club.credits);
		Assert.Equal(club.numPlayers, initial.gameData.playerData.Length);
		// Player records must come back in the order of playerDataIDs.
		Assert.Equal(initial.gameData.playerDataIDs, initial.gameData.playerData.Select(p => p.playerDataID));
		// deckIDInUse counts from 1: deck 1 is the array's first entry.
		Assert.NotNull(initial.gameData.tacticsDataDecks[club.deckIDInUse - 1].lineup);
		Assert.NotNull(initial.gameData.packData);

		JToken config = reply["configData"];
		ConfigData read = initial.configData;
		Assert.Equal(config["configCardBoundaries"].Values<int>(), read.configCardBoundaries);
		Assert.Equal(config["arenaLevelData"].Count(), read.arenaLevelData.Length);
		Assert.Equal(config["configPackData"][(int)ConfigData.CONFIG_PACK.CLAN_DONATION_PER_DAY_MAX]["arenaData"].Values<int>(),
			read.configPackData[(int)ConfigData.CONFIG_PACK.CLAN_DONATION_PER_DAY_MAX].arenaData);
		// ConfigPowerCardData has no parameterless constructor: it is still read field by field.
		JToken card = config["configPowerCards"].Last;
		ConfigPowerCardData readCard = read.configPowerCards.Last();
		Assert.Equal(config["configPowerCards"].Count(), read.configPowerCards.Length);
		Assert.Equal((string)card["abilityName"], readCard.abilityName);
		Assert.Equal(card["powerCardDuration"].Values<float>(), readCard.powerCardDuration);
		Assert.Equal(card["effects"].Select(e => (int)e["id"]), readCard.effects.Select(e => e.id));
		Assert.Equal(config["configManagerLevel"]["xpNextLevel"].Values<int>(), read.configManagerLevel.xpNextLevel);
	}

	[Fact]
	public void BuyPackReplyReadsItsPackDataAndClub()
	{
		var server = new GameServer.Server();
		// The session ID from the getguest reply is what the buypack request below is sent with.
		string session = (string)server.Handle(new Dictionary<string, string> {
			{"postaction", "getguest"}, {"platformid", "Guest P"}, {"lang", "English"}
		})["SessionID"];
		JObject reply = server.Handle(new Dictionary<string, string> {
			{"postaction", "buypack"}, {"sessionid", session}, {"pl", "5"}, {"ps", "0"}, {"ca", "0"}
		});

		// As buyPackCallback reads it.
		GameData game = JsonUtility.FromJson<GameData>(reply.ToString());
		Assert.Equal(1, game.success);
		Assert.Equal((int)reply["clubData"]["credits"], game.clubData.credits);
		JToken pack = reply["packData"];
		Assert.Equal(pack["addedPlayers"].Values<int>(), game.packData.addedPlayers);
		Assert.Equal(pack["levelProgressPlayers"].Values<int>(), game.packData.levelProgressPlayers);
		Assert.Equal(pack["levelProgressPlayersCount"].Values<int>(), game.packData.levelProgressPlayersCount);
		Assert.Equal((int)pack["CashBonus"], game.packData.CashBonus);
		Assert.Equal((int)pack["CreditBonus"], game.packData.CreditBonus);
		// The bought pack must yield something: at least one new player or one level-progress
		// entry.
		Assert.True(game.packData.addedPlayers.Length + game.packData.levelProgressPlayers.Length > 0);
	}
}
