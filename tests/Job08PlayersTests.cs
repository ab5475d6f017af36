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

			// The upgrade screen in its scene: taps (PerformUpgradeStep) and the animations' events (UpgradeSceneManager).
			UpgradePlayer upgrade = gm.GetComponent<UpgradePlayer>();
			UpgradeSceneManager scene = GameObject.Find("UpgradeSceneManager").GetComponent<UpgradeSceneManager>();
			Camera menuCamera = GameObject.Find("SceneManager/CameraAnchor/MenuCamera").GetComponent<Camera>();
			Assert.False(menuCamera.enabled);
			upgrade.PerformUpgradeStep();
			Frames.Step();
			scene.StartProgressBarDecreasing();
			scene.MakePlayerCharge();
			scene.MakePlayerBurst();
			scene.PlayParticleBursts();
			scene.DoneAnimatingPlayer();
			Transform card = GameObject.Find("CurrentCardAnchor/Anchor").transform.GetChild(0);
			Assert.Equal(Translation.GetText("card-level-num").Replace("{1}", "2"), card.Find("CardTemplate-Level").GetComponent<Text>().text);
			upgrade.PerformUpgradeStep();
			upgrade.PerformUpgradeStep();
			scene.DoneAnimatingAbilities();
			upgrade.PerformUpgradeStep();
			upgrade.PerformUpgradeStep();
			Frames.Step();
			Assert.Null(GameObject.Find("UpgradeSceneManager"));
			Assert.True(menuCamera.enabled);
			// The player's card in the menu shows the manager points the upgrade gave.
			Assert.Equal("+" + (int)upgrades["xpGained"][1], GameObject.Find("tactics" + id).transform.Find("MPTextToast").GetComponent<Text>().text);
		}
	}
}
