using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J8, players, by taps from the host's start: a squad card's option panel opens the player modal; the
// transfer list's player modal buys his cards (buyplayer), and the squad card's upgrade runs in the upgrade
// scene (upgradeplayer), the level and cash shown changing. A new club's first pack and tutorial game come
// first: the transfer list is the shop's once the tutorial is done.
public class Job08PlayersTests
{
	const string Footer = "PlayerCardModal(Clone)/CardTemplate-Footer/UpgradePlayerFooter(Clone)/ButtonPanel/";

	[Fact]
	public void CardsBoughtOnTheTransferListLetTheSquadCardUpgradeInTheUpgradeScene()
	{
		using (var world = new JobWorld()) {
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 20));
			GameManager gm = world.Gm;

			// The first pack is opened by taps, then the tutorial game it starts is skipped.
			Assert.True(TapUntil(() => SceneManager.GetActiveScene().name == "Match", 20), "the first pack opened");
			Assert.True(Actions.Until(() => GameObject.Find("SkipTutorialButton") != null, 15));
			Assert.True(Actions.Click("SkipTutorialButton"));
			Assert.True(Actions.Until(() => GameObject.Find("Shop-PlayerCard1/PlayerCard") != null, 15), "the menu back with the transfer list");

			// Two cards of the first player on the list, one of the club's own.
			PlayerData offer = gm.gameData.transferData[0];
			int id = offer.playerDataID, cash = gm.gameData.clubData.cash;
			Assert.Contains(id, gm.gameData.playerDataIDs);
			Assert.True(Actions.Click("Shop-PlayerCard1/PlayerCard"));
			for (int n = 1; n <= 2; n++) {
				Assert.True(Actions.Click("PlayerCardShopModal/BuyPlayer/Image"));
				Assert.True(Actions.Until(() => world.Count("buyplayer") == n && GameObject.Find("PlayerCardShopModal/BuyPlayer/Image").GetComponent<Button>().interactable, 10));
				// The card's bar counts up to the cards he has in a second; a tap before then is not drawn.
				Actions.Wait(1.5f);
			}
			Assert.Contains("ToastText(Clone): " + Translation.GetText("buyplayer-increased-XP"), Actions.Shown("GeneralCanvas"));
			Assert.Contains("CardTemplate-LevelProgress: 2 / 2", Actions.Shown("PlayerCardShopModal/CardTemplate-ProgressBar"));
			cash -= 2 * offer.coinValue;
			Assert.Contains("TopBarCashText: " + cash, Actions.Shown("TopBar2(Clone)/TopBarLayer2"));
			Assert.True(Actions.Click("PlayerCardShopModal/TopPanel/ModalTopPanel/CloseButton"));

			// His squad card now offers the upgrade; the modal's upgrade button opens the upgrade scene.
			Assert.True(Actions.Click("tactics" + id));
			Assert.True(Actions.Click("tactics" + id + "/Tactic-Opt-Box/DropDownTacticsUpgrade(Clone)/CardTemplateInfoButton"));
			Assert.True(Actions.Click(Footer + "PlayerModal-UpgradeBtn"));
			Assert.True(Actions.Until(() => GameObject.Find("UpgradeSceneManager") != null && world.Count("upgradeplayer") == 1, 10));
			Assert.True(TapUntil(() => GameObject.Find("UpgradeSceneManager") == null, 15), "the upgrade scene closed");

			Assert.Equal(2, gm.gameData.playerData.First(p => p.playerDataID == id).level);
			Assert.Contains("CardTemplate-Level: " + Translation.GetText("level-short") + " 2", Actions.Shown("tactics" + id));
			int cost = (int)world.Server.Seed["configData"]["configPlayerUpgrades"][0]["requriedGold"][1];
			Assert.Contains("TopBarCashText: " + (cash - cost), Actions.Shown("TopBar2(Clone)/TopBarLayer2"));
		}
	}

	// Without the cards for the next level the modal's upgrade button is the disabled one: it says how many it takes.
	[Fact]
	public void AnUpgradeWithoutEnoughCardsIsRefusedWithTheCodesMessage()
	{
		using (var world = new JobWorld()) {
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 20));

			Assert.True(Actions.Click("tactics105"));
			Assert.True(Actions.Click("tactics105/Tactic-Opt-Box/DropDownTacticsInfo(Clone)/CardTemplateInfoButton"));
			Assert.Contains("CardTemplate-LevelProgress: 0 / 2", Actions.Shown("PlayerCardModal(Clone)/CardTemplate-ProgressBar"));
			Assert.Null(GameObject.Find(Footer + "PlayerModal-UpgradeBtn"));
			Assert.True(Actions.Click(Footer + "PlayerModal-DisabledUpgradeBtn"));

			Assert.Contains("ToastText(Clone): " + Translation.GetText("upgrade-lowxp").Replace("{1}", "2"), Actions.Shown("GeneralCanvas"));
			Assert.Equal(0, world.Count("upgradeplayer"));
		}
	}

	// A club of more than 18 players is offered the release of a squad player, off the lineup (PlayerModal-ReleaseBtn): the
	// release is sent (sellplayer) and his card leaves the squad. The test's own server starts the club with 19 players,
	// as a club that has opened many packs would have.
	[Fact]
	public void AClubOfNineteenReleasesAPlayerOffTheLineup()
	{
		using (var world = new JobWorld()) {
			// Seven more players, each with his names in the data pack.
			var players = (JArray)world.Server.Seed["players"];
			var names = (JArray)world.Server.Seed["dataPacks"][0]["pack"];
			for (int id = 113; id <= 119; id++) {
				var extra = (JObject)players[7].DeepClone();
				extra["playerDataID"] = id;
				players.Add(extra);
				var name = (JObject)names[7].DeepClone();
				name["PlayerDataID"] = id;
				names.Add(name);
			}
			world.Server.Seed["newClub"]["playerDataIDs"] = new JArray(Enumerable.Range(101, 19));
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 20));
			Assert.Equal(19, world.Gm.gameData.clubData.numPlayers);

			Assert.True(Actions.Click("squad119"));
			Assert.True(Actions.Click("squad119/Tactic-Opt-Box/DropDownSquadInfo(Clone)/CardTemplateInfoButton"));
			Assert.True(Actions.Click(Footer + "PlayerModal-ReleaseBtn"));
			Assert.True(world.Replied("sellplayer"));

			Assert.Equal(18, world.Gm.gameData.clubData.numPlayers);
			Assert.DoesNotContain(119, world.Gm.gameData.playerDataIDs);
			Assert.Null(GameObject.Find("squad119"));
			// At 18 the modal offers no release.
			Assert.True(Actions.Click("squad118"));
			Assert.True(Actions.Click("squad118/Tactic-Opt-Box/DropDownSquadInfo(Clone)/CardTemplateInfoButton"));
			Assert.NotNull(GameObject.Find("PlayerCardModal(Clone)"));
			Assert.Null(GameObject.Find(Footer + "PlayerModal-ReleaseBtn"));
		}
	}

	/// <summary>Screen touches, a third of a second apart, until done holds (false after the seconds).</summary>
	internal static bool TapUntil(Func<bool> done, float seconds)
	{
		return Actions.Until(() => {
			Actions.Tap();
			Actions.Wait(0.3f);
			return done();
		}, seconds);
	}
}
