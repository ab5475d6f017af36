using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J8: cards of a squad player bought from the transfer list (BuyPlayer -> buyplayer), then the player
// upgraded (UpgradePlayer.DrawPlayerUpgradeScreen -> MakePlayerUpgradeRequest -> upgradeplayer).
public class Job08PlayersTests
{
	[Fact]
	public void CardsBoughtOnTheTransferListUpgradeTheirPlayerALevel()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			GameManager gm = world.Gm;
			PlayerData offer = gm.gameData.transferData.First(p => gm.gameData.playerDataIDs.Contains(p.playerDataID));
			int id = offer.playerDataID;
			int cash = gm.gameData.clubData.cash;
			JobWorld.Make("BuyPlayer/Image", typeof(Button), "BuyPlayerMulti/Image", typeof(Button));

			// One card each: the level's two cards.
			gm.BuyPlayer(id, false);
			Assert.True(world.Replied("buyplayer"));
			gm.BuyPlayer(id, false);
			Assert.True(world.Replied("buyplayer", 2));
			PlayerData bought = gm.gameData.playerData.First(p => p.playerDataID == id);
			Assert.Equal(2, bought.levelProgress);
			Assert.Equal(cash - 2 * offer.coinValue, gm.gameData.clubData.cash);

			cash = gm.gameData.clubData.cash;
			JObject upgrades = (JObject)world.Server.Seed["configData"]["configPlayerUpgrades"][0];
			gm.GetComponent<UpgradePlayer>().DrawPlayerUpgradeScreen(bought);

			Assert.True(world.Replied("upgradeplayer"));
			Assert.Equal(1, gm.gameData.success);
			PlayerData upgraded = gm.gameData.playerData.First(p => p.playerDataID == id);
			Assert.Equal(2, upgraded.level);
			Assert.Equal(0, upgraded.levelProgress);
			Assert.Equal(cash - (int)upgrades["requriedGold"][1], gm.gameData.clubData.cash);
			Assert.Equal((int)upgrades["xpGained"][1], gm.gameData.clubData.managerPoints);
			JToken stored = world.Stored()["playerData"].First(p => (int)p["playerDataID"] == id);
			Assert.Equal(2, (int)stored["level"]);
		}
	}
}
