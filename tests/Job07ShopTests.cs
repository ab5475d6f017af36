using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// J7: the shop: a cash bundle for credits (ShopCashActions -> buyCash -> buycash), a kit (BuyKit -> buyKit),
// and credits for real money, which billing never pays here.
public class Job07ShopTests
{
	[Fact]
	public void ACashBundleAndAKitAreBoughtWithCredits()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			ClubData club = world.Gm.gameData.clubData;
			int credits = club.credits, cash = club.cash;
			GameObject button = JobWorld.Child("OverlayCanvas", "Shop-CashSlot1", typeof(Button));
			button.AddComponent<ShopCashActions>().cashLevel = 1;
			Frames.Step();

			button.GetComponent<Button>().onClick.Invoke();

			Assert.True(world.Replied("buycash"));
			JToken bundle = world.Server.Seed["rules"]["cashBundles"][0];
			Assert.Equal(credits - (int)bundle["credits"], world.Gm.gameData.clubData.credits);
			Assert.Equal(cash + (int)bundle["cash"], world.Gm.gameData.clubData.cash);

			// The kit the shop offers for credits (kitData), as its buy button posts it.
			KitData kit = world.Gm.gameData.kitData.First(k => k.IsAvailableInShop == 1);
			credits = world.Gm.gameData.clubData.credits;
			JobWorld.Child("OverlayCanvas", "BuyKitButton", typeof(Button));
			world.Gm.BuyKit(kit.KitID, kit.CoinAmount);

			Assert.True(world.Replied("buyKit"));
			Assert.Equal(credits - kit.CoinAmount, world.Gm.gameData.clubData.credits);
			Assert.Contains(kit.KitID, world.Gm.gameData.clubKits);
			JObject stored = world.Stored();
			Assert.Equal(world.Gm.gameData.clubData.credits, (int)stored["clubData"]["credits"]);
			Assert.Contains(kit.KitID, stored["clubKits"].Values<int>());
		}
	}

	// Billing answers unpaid: a credits bundle clicked in the shop is never sent to the server.
	[Fact]
	public void ACreditsBundleIsNotPaidAndNothingIsPosted()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			JobWorld.Toasts();
			int credits = world.Gm.gameData.clubData.credits;

			world.Gm.GetComponent<IAPManager>().OnPurchaseClicked("credits_1");

			Assert.True(JobWorld.ToastShown(Translation.GetText("purchase-could-not-be-verified")));
			world.Replied("buycredits", ms: 500);
			Assert.Equal(0, world.Count("buycredits"));
			Assert.Equal(credits, world.Gm.gameData.clubData.credits);
		}
	}

	// A store receipt the server cannot verify adds no credits.
	[Fact]
	public void AnUnverifiedReceiptAddsNoCredits()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			JobWorld.Toasts();
			int credits = world.Gm.gameData.clubData.credits;

			world.Gm.buyCoins(Product.PaidForTest("credits_1", 0.99m, "USD", "T1", "receipt"), "token");

			Assert.True(world.Replied("buycredits"));
			Assert.Equal(credits, world.Gm.gameData.clubData.credits);
			Assert.Equal(credits, (int)world.Stored()["clubData"]["credits"]);
		}
	}
}
