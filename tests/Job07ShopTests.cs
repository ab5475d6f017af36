using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J7, the shop by taps from the menu: a cash bundle bought with credits (Shop-CashSlot1, ShopCashActions ->
// buycash), a kit bought from its shop slot and worn (KitBuySlot -> BuyKitModal -> buyKit, then Select ->
// ChooseKitModal -> saveKit; the squad screen's kit button shows it and opens the modal too), a credits bundle,
// which billing leaves unpaid, and the special offer a club past its tutorial is shown (the server's arena 1
// promotion), which billing leaves unpaid too.
public class Job07ShopTests
{
	const string BuyKitButton = "BuyKitModal(Clone)/BottomPanel/BuyKit/BuyKitButton";
	const string Shop = "GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content";

	[Fact]
	public void ACashBundleAndAKitAreBoughtWithCreditsAndTheKitIsWorn()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			GameManager gm = world.Gm;
			int credits = gm.gameData.clubData.credits, cash = gm.gameData.clubData.cash;

			Assert.True(Actions.Click("OverlayCanvas/TopBar2(Clone)/TopBarLayer1/TopBarCoinImage"));
			Assert.True(Actions.Click("Shop-CashSlot1"));

			Assert.True(Actions.Until(() => gm.gameData.clubData.cash != cash, 5));
			JToken bundle = world.Server.Seed["rules"]["cashBundles"][0];
			Assert.Equal(credits - (int)bundle["credits"], gm.gameData.clubData.credits);
			Assert.Equal(cash + (int)bundle["cash"], gm.gameData.clubData.cash);

			// The first kit the shop offers that the club has not got.
			KitData kit = gm.gameData.kitData.First(k => k.IsAvailableInShop == 1 && !gm.gameData.clubKits.Contains(k.KitID));
			credits = gm.gameData.clubData.credits;
			Assert.True(Actions.Click("KitBuySlot" + kit.KitID));
			Assert.Equal(kit.CoinAmount.ToString(), Actions.Shown("BuyKitModal(Clone)").First(t => t.StartsWith("KitPrice: ")).Substring(10));
			Assert.True(Actions.Click(BuyKitButton));
			Assert.True(Actions.Until(() => gm.gameData.clubKits.Contains(kit.KitID), 5));
			Assert.Equal(credits - kit.CoinAmount, gm.gameData.clubData.credits);
			Assert.True(Actions.Until(() => Actions.Shown("BuyKitModal(Clone)").Contains("SelectKit: " + Translation.GetText("select")), 2));

			// Select: the kits modal; the first slot is picked, then the kit's row.
			Assert.True(Actions.Click(BuyKitButton));
			Assert.True(Actions.Click("ChooseKitModal(Clone)/BottomPanel/SelectedKit1"));
			Assert.True(Actions.Click("HitboxRow" + kit.KitID));

			Assert.Equal(kit.KitID, gm.gameData.selectedClubKits[0]);
			Assert.True(Actions.Until(() => (int)world.Stored()["selectedClubKits"][0] == kit.KitID, 5));
			JObject stored = world.Stored();
			Assert.Equal(gm.gameData.clubData.credits, (int)stored["clubData"]["credits"]);
			Assert.Contains(kit.KitID, stored["clubKits"].Values<int>());

			// Past the tutorial the squad screen's kit button shows the kit worn, and opens the kits modal too.
			const string ChooseKit = Job05NewClub.Squad + "/TacticsPitchTemplate/ChooseKitButton";
			Assert.True(Actions.Click("ChooseKitModal(Clone)/TopPanel/ModalTopPanel/CloseButton"));
			Assert.True(Actions.Until(() => GameObject.Find("ChooseKitModal(Clone)") == null, 2));
			Assert.Same(GameObject.Find("MenuGlobals").GetComponent<KitImageController>().kitImages[kit.KitID - 1],
				GameObject.Find(ChooseKit + "/KitImage").GetComponent<SpriteRenderer>().sprite);
			Assert.True(Actions.Click(ChooseKit));
			Assert.NotNull(GameObject.Find("ChooseKitModal(Clone)"));
		}
	}

	// Billing answers unpaid: the code says so, and nothing is posted.
	[Fact]
	public void ACreditsBundleIsNotPaidAndNothingIsPosted()
	{
		using (var world = new JobWorld()) {
			Assert.True(world.Start());
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));
			int credits = world.Gm.gameData.clubData.credits;

			Assert.True(Actions.Click("credits_fistful"));

			Assert.Contains("ToastText(Clone): " + Translation.GetText("purchase-could-not-be-verified"), Actions.Shown("GeneralCanvas"));
			Actions.Wait(1f);
			Assert.Equal(0, world.Count("buycredits"));
			Assert.Equal(credits, world.Gm.gameData.clubData.credits);
			Assert.Equal(credits, (int)world.Stored()["clubData"]["credits"]);
		}
	}

	// Past the tutorial the shop shows the arena 1 ("welcome") offer; its tap goes to billing, which answers unpaid.
	[Fact]
	public void TheWelcomeOfferIsShownAndItsTapIsNotPaid()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			int credits = world.Gm.gameData.clubData.credits;
			Assert.True(Actions.Click("OverlayCanvas/TopBar2(Clone)/TopBarLayer1/TopBarCoinImage"));

			var shown = Actions.Shown(Shop + "/ShopSpecialOffer");
			Assert.Contains("SubHeading: " + Translation.GetText("welcome") + " " + Translation.GetText("shop-offer-name"), shown);
			Assert.Contains("ItemName: " + Util.GetPackName(5, true), shown);
			Assert.Contains("CardText: " + Translation.GetText("string-arena") + " 1", shown);
			// The amounts are copied from the first credits and cash bundles.
			Assert.Contains("Amount: " + Util.NumberFormatter(world.Gm.gameData.shopCreditAmounts[0]), shown);
			Assert.Contains("Amount: " + world.Server.Seed["rules"]["cashBundles"][0]["cash"], shown);
			Assert.NotNull(GameObject.Find(Shop + "/ShopSpecialOffer/PriceImage/special_offer_1"));
			Assert.Null(GameObject.Find(Shop + "/ShopSpecialOffer/PriceImage/special_offer_2"));

			int posts = world.Server.Received.Count;
			Assert.True(Actions.Click(Shop + "/ShopSpecialOffer"));
			Assert.Contains("ToastText(Clone): " + Translation.GetText("purchase-could-not-be-verified"), Actions.Shown("GeneralCanvas"));
			Actions.Wait(1f);
			Assert.Equal(posts, world.Server.Received.Count);
			Assert.Equal(credits, world.Gm.gameData.clubData.credits);
		}
	}
}
