using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J6: buying a pack from the shop (ShopBuyPack -> GameManager.buyPack -> buypack) and what the club holds after.
public class Job06PacksTests
{
	[Fact]
	public void BuyingAShopPackSpendsItsPriceAndTheClubHoldsItsCards()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			GameData data = world.Gm.gameData;
			int credits = data.clubData.credits;
			int players = data.playerData.Length;
			int price = Util.GetBuyPackAmount(5, 0);
			GameObject button = JobWorld.Child("OverlayCanvas", "ShopPack5", typeof(Button));
			button.AddComponent<ShopBuyPack>().packLevel = 5;
			Frames.Step();

			button.GetComponent<Button>().onClick.Invoke();

			Assert.True(world.Replied("buypack"));
			data = world.Gm.gameData;
			Assert.Equal(1, data.success);
			Assert.Equal(credits - price, data.clubData.credits);
			int[] added = data.packData.addedPlayers;
			Assert.Equal(players + added.Length, data.playerData.Length);
			Assert.All(added.Concat(data.packData.levelProgressPlayers), id => Assert.Contains(id, data.playerDataIDs));
			Assert.True(added.Length + data.packData.levelProgressPlayers.Length > 0);
			// The club the server keeps is the one the client now shows.
			JObject stored = world.Stored();
			Assert.Equal(data.clubData.credits, (int)stored["clubData"]["credits"]);
			Assert.Equal(data.clubData.cash, (int)stored["clubData"]["cash"]);
			Assert.Equal(stored["playerDataIDs"].Values<int>(), data.playerDataIDs);

			// The reveal in the pack scene: taps (PerformPackOpeningStep) and the animations' events (PackSceneManager).
			int rewards = data.packData.rewardCount;
			Assert.Equal(added.Length + data.packData.levelProgressPlayers.Length + (data.packData.CashBonus > 0 ? 1 : 0) + (data.packData.CreditBonus > 0 ? 1 : 0), rewards);
			PackOpening opening = world.Gm.GetComponent<PackOpening>();
			PackSceneManager scene = GameObject.Find("PackSceneManager").GetComponent<PackSceneManager>();
			Frames.Step();
			Assert.False(GameObject.Find("SceneManager/CameraAnchor/MenuCamera").GetComponent<Camera>().enabled);
			opening.PerformPackOpeningStep();
			scene.DoneOpeningPack();
			Frames.Step();
			for (int i = 0; i < rewards; i++) {
				scene.DoneShowingCard();
				opening.PerformPackOpeningStep();
			}
			scene.DrawPackSummaryScreen();
			Transform contents = GameObject.Find("AnimatedPieces/SummaryCanvas/Summary/Contents").transform;
			int shown = contents.GetComponentsInChildren<Transform>().Count(t => t.name == "SummaryCard" && t.childCount == 1);
			Assert.Equal(System.Math.Min(rewards, 20), shown);
			Assert.Equal("0", GameObject.Find("AnimatedPieces/CardCountBox").transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
			scene.DoneShowingSummary();
			opening.PerformPackOpeningStep();
			Frames.Step();
			Assert.Null(GameObject.Find("PackSceneManager"));
			Assert.True(GameObject.Find("SceneManager/CameraAnchor/MenuCamera").GetComponent<Camera>().enabled);
			Assert.Equal(0, world.Gm.gameData.packData.rewardCount);
			Assert.True(JobWorld.StepUntil(Scenes.MenuIsUp));
		}
	}

	// The price is checked on the client: a pack dearer than the club's credits is not asked for.
	[Fact]
	public void APackDearerThanTheCreditsIsNotPostedAndTheNoCreditsModalShows()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			JobWorld.Modals();
			int credits = world.Gm.gameData.clubData.credits;
			Assert.True(Util.GetBuyPackAmount(7, 0) > credits);

			world.Gm.buyPack(7, 0, 0);
			world.Replied("buypack", ms: 500);

			Assert.Equal(0, world.Count("buypack"));
			Assert.Equal(credits, world.Gm.gameData.clubData.credits);
			Text message = GameObject.Find("OverlayCanvas").GetComponentsInChildren<Text>().FirstOrDefault(t => t.name == "MessageText");
			Assert.Equal(Translation.GetText("youre-out-of-credits-message"), message.text);
		}
	}

	// A refused pack (the free pack before its time) leaves the club as it was and closes the opening screen.
	[Fact]
	public void ARefusedPackLeavesTheClubAndShowsTheError()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			JobWorld.Toasts();
			GameData data = world.Gm.gameData;
			int credits = data.clubData.credits;
			int[] ids = data.playerDataIDs;

			world.Gm.buyPack(0, 0, 0);

			Assert.True(world.Replied("buypack"));
			Assert.Equal(0, world.Gm.gameData.success);
			Assert.Equal(credits, world.Gm.gameData.clubData.credits);
			Assert.Equal(ids, world.Gm.gameData.playerDataIDs);
			Assert.True(JobWorld.ToastShown(Translation.GetText("error-error")));
		}
	}
}
