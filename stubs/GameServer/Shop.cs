// Stand-in for the game's server, shop: cash bought with credits, kits, data pack edit slots, the
// offer date, the credits poll and the reward video. Credits bought with real money go through
// billing, which is unpaid here: such a purchase is never verified.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// Credits for real money: the receipt would be checked with the store, and no store
		/// payment is made here (billing answers unpaid), so the purchase is not verified.
		/// </summary>
		[Action("buycredits")]
		JObject BuyCredits(Request r)
		{
			return new JObject {
				["success"] = 0,
				["verified"] = false,
				["productid"] = r.Str("productid"),
			};
		}

		/// <summary>A cash bundle (pl 1-3) for credits; success is the bundle's number.</summary>
		[Action("buycash")]
		JObject BuyCash(Request r)
		{
			Account a = r.Account;
			int pl = r.Int("pl");
			var bundles = (JArray)Rules["cashBundles"];
			if (pl < 1 || pl > bundles.Count) return new JObject { ["success"] = 0, ["clubData"] = a.Club.DeepClone() };
			int price = (int)bundles[pl - 1]["credits"];
			if ((int)a.Club["credits"] < price) return new JObject { ["success"] = 0, ["clubData"] = a.Club.DeepClone() };
			a.Club["credits"] = (int)a.Club["credits"] - price;
			a.Club["cash"] = (int)a.Club["cash"] + (int)bundles[pl - 1]["cash"];
			return new JObject { ["success"] = pl, ["clubData"] = a.Club.DeepClone() };
		}

		/// <summary>A watched reward video: cash, and in a match the trophies it adds.</summary>
		[Action("rewardvideo")]
		JObject RewardVideo(Request r)
		{
			Account a = r.Account;
			float matchReward;
			if (!float.TryParse(r.Str("matchreward"), NumberStyles.Float, CultureInfo.InvariantCulture, out matchReward)) throw new BadRequest("matchreward is not a number");
			r.Str("buttonname");
			a.Club["cash"] = (int)a.Club["cash"] + (int)Rules["rewardVideoCash"];
			if (matchReward > 0) a.Club["gamePoints"] = (int)a.Club["gamePoints"] + (int)matchReward;
			return new JObject { ["success"] = 1, ["clubData"] = a.Club.DeepClone() };
		}

		[Action("getCredits")]
		JObject GetCredits(Request r)
		{
			return new JObject { ["success"] = 1, ["credits"] = r.Account.Club["credits"] };
		}

		/// <summary>The shop offer was shown: its date is stored.</summary>
		[Action("shopoffer")]
		JObject ShopOffer(Request r)
		{
			r.Account.Game["offerTime"] = Now();
			return new JObject { ["success"] = 1, ["offerTime"] = r.Account.Game["offerTime"] };
		}

		/// <summary>A kit from the shop (kitData) for its credits.</summary>
		[Action("buyKit")]
		JObject BuyKit(Request r)
		{
			Account a = r.Account;
			int kitID = r.Int("kitid");
			JToken kit = a.Game["kitData"].FirstOrDefault(k => (int)k["KitID"] == kitID);
			var owned = (JArray)a.Game["clubKits"];
			var reply = new JObject { ["success"] = 0, ["kitId"] = kitID };
			if (kit != null && (int)kit["IsAvailableInShop"] == 1 && !owned.Values<int>().Contains(kitID) && (int)a.Club["credits"] >= (int)kit["CoinAmount"]) {
				a.Club["credits"] = (int)a.Club["credits"] - (int)kit["CoinAmount"];
				owned.Add(kitID);
				reply["success"] = 1;
			}
			reply["clubKits"] = owned.DeepClone();
			reply["credits"] = a.Club["credits"];
			return reply;
		}

		/// <summary>One more data pack edit slot for credits; a count of 0 is a refusal.</summary>
		[Action("buyDataPackSlot")]
		JObject BuyDataPackSlot(Request r)
		{
			Account a = r.Account;
			int price = (int)Rules["dataPackSlotCredits"];
			if ((int)a.Club["credits"] < price) return new JObject { ["success"] = 0, ["numPackEditSlots"] = 0 };
			a.Club["credits"] = (int)a.Club["credits"] - price;
			a.Game["numPackEditSlots"] = (int)a.Game["numPackEditSlots"] + 1;
			return new JObject { ["success"] = 1, ["numPackEditSlots"] = a.Game["numPackEditSlots"] };
		}
	}
}
