using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J6, by taps from the menu: the free pack (PackOnClick -> buypack), the tutorial's pack in slot 1 started
// from its modal (Unlock -> packstart) and opened once ready (ShopBuyPack -> buypack), a shop pack bought
// (Shop-PackSlot1, ShopBuyPack -> buypack); each revealed in the pack scene by taps, whose animation events
// the host fires. The club the server keeps is the one the client shows.
public class Job06PacksTests
{
	const string Slot = Job05NewClub.Main + "/CardSlots/PackSlot1/packSlotTemplate";

	[Fact]
	public void TheFreeASlotAndAShopPackAreOpenedByTaps()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			GameManager gm = world.Gm;
			Assert.True(Actions.Do("click " + Job05NewClub.Main + "/MainContents/MainPacks/FreePack"));
			Job05NewClub.RevealPack();
			Assert.Equal(1, world.Count("buypack"));
			Assert.True(GameObject.Find("SceneManager/CameraAnchor/MenuCamera").GetComponent<Camera>().enabled);
			Assert.Equal(0, gm.gameData.packData.rewardCount);

			Assert.True(Actions.Do("click " + Slot));
			Assert.True(Actions.Do("click PackModal(Clone)/BottomPanel/UnlockButton"));
			Assert.Equal(1, world.Count("packstart"));
			Assert.True((int)world.Stored()["clubData"]["slot1PackDate"] > 0);

			int credits = gm.gameData.clubData.credits;
			Assert.True(Actions.Do("click " + Job05NewClub.ShopPacks + "/Shop-PackSlot1"));
			Job05NewClub.RevealPack();
			Assert.Equal(2, world.Count("buypack"));
			GameData data = gm.gameData;
			Assert.Equal(credits - Util.GetBuyPackAmount(5, 0), data.clubData.credits);
			Assert.All(data.packData.addedPlayers.Concat(data.packData.levelProgressPlayers), id => Assert.Contains(id, data.playerDataIDs));

			Assert.True(Actions.Until(() => GameObject.Find(Slot) != null && GameObject.Find(Slot).GetComponent<ShopBuyPack>() != null, 10));
			Actions.Wait(0.5f);
			Assert.True(Actions.Do("click " + Slot));
			Job05NewClub.RevealPack();
			Assert.Equal(3, world.Count("buypack"));
			JObject stored = world.Stored();
			Assert.Equal(0, (int)stored["clubData"]["slot1PackLevel"]);
			Assert.Equal(gm.gameData.clubData.credits, (int)stored["clubData"]["credits"]);
			Assert.Equal(gm.gameData.clubData.cash, (int)stored["clubData"]["cash"]);
			Assert.Equal(stored["playerDataIDs"].Values<int>(), gm.gameData.playerDataIDs);
		}
	}

	// The price is checked on the client: a pack dearer than the club's credits is not asked for.
	[Fact]
	public void APackDearerThanTheCreditsShowsTheNoCreditsModalAndPostsNothing()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			int credits = world.Gm.gameData.clubData.credits;
			Assert.True(Util.GetBuyPackAmount(7, 0) > credits);

			Assert.True(Actions.Do("click " + Job05NewClub.ShopPacks + "/Shop-PackSlot3"));

			Assert.Equal(0, world.Count("buypack"));
			Assert.Null(GameObject.Find("PackSceneManager"));
			Assert.Equal(credits, world.Gm.gameData.clubData.credits);
			Assert.Contains("MessageText: " + Translation.GetText("youre-out-of-credits-message"), Actions.Shown("NoCreditsModal(Clone)"));
		}
	}
}
