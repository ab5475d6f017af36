// Stand-in for the game's server, packs: buying and opening packs (shop, free, goal and slot
// packs), starting a slot pack's unlock, the clan league pack and the Facebook packs. A pack gives
// cards of the seed's players at random (new players, or XP for players the club has), cash and
// credits, in the amounts of seed.json's configData.configPackData.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Puts together what one pack gives, applies it to the club and writes GameData.packData.</summary>
		class PackBuilder
		{
			readonly Server server;
			readonly Account account;
			readonly List<int> added = new List<int>();
			readonly List<int> progressIDs = new List<int>();
			readonly List<int> progressCounts = new List<int>();
			int cash, credits;

			public PackBuilder(Server server, Account account)
			{
				this.server = server;
				this.account = account;
			}

			public void Cash(int amount)
			{
				if (amount <= 0) return;
				account.Club["cash"] = (int)account.Club["cash"] + amount;
				cash += amount;
			}

			public void Credits(int amount)
			{
				if (amount <= 0) return;
				account.Club["credits"] = (int)account.Club["credits"] + amount;
				credits += amount;
			}

			/// <summary>
			/// Gives cards of a player: XP for a player of the club, else the player joins (the first
			/// card makes him, the rest are XP). Returns the XP the player gained.
			/// </summary>
			public int GivePlayer(int id, int cards)
			{
				JObject own = server.OwnPlayer(account, id);
				if (own != null) {
					own["levelProgress"] = (int)own["levelProgress"] + cards;
					int at = progressIDs.IndexOf(id);
					if (at < 0) {
						progressIDs.Add(id);
						progressCounts.Add(cards);
					} else {
						progressCounts[at] += cards;
					}
					return cards;
				}
				JObject p = server.NewOwnPlayer(id);
				p["levelProgress"] = cards - 1;
				server.OwnPlayers(account).Add(p);
				((JArray)account.Game["playerDataIDs"]).Add(id);
				added.Add(id);
				return cards - 1;
			}

			/// <summary>
			/// Card XP by tier (standard, superb, elite), each tier in up to two cards of random
			/// seed players of that tier; a player not in the club joins with the chance given (in
			/// percent), otherwise the XP goes to a player the club has.
			/// </summary>
			public void Cards(int[] xpByTier, int newPlayerChance)
			{
				for (int tier = 0; tier < xpByTier.Length; tier++) {
					int xp = xpByTier[tier];
					if (xp <= 0) continue;
					int second = xp / 2;
					foreach (int chunk in second > 0 ? new[] { xp - second, second } : new[] { xp }) {
						GivePlayer(PickPlayer(tier, newPlayerChance), chunk);
					}
				}
			}

			int PickPlayer(int tier, int newPlayerChance)
			{
				Random random = server.random;
				List<int> ofTier = server.Seed["players"].Children<JObject>()
					.Where(p => server.CardType(p) == tier).Select(p => (int)p["playerDataID"]).ToList();
				List<int> owned = server.OwnPlayers(account).Children<JObject>().Select(p => (int)p["playerDataID"]).ToList();
				if (ofTier.Count > 0) {
					int pick = ofTier[random.Next(ofTier.Count)];
					if (owned.Contains(pick) || random.Next(100) < newPlayerChance) return pick;
					List<int> ownedOfTier = ofTier.Where(owned.Contains).ToList();
					if (ownedOfTier.Count > 0) return ownedOfTier[random.Next(ownedOfTier.Count)];
				}
				return owned[random.Next(owned.Count)];
			}

			/// <summary>A pack of a configPackData level in an arena: its card total, guaranteed cards and cash.</summary>
			public void ConfigPack(int level, int arena)
			{
				JObject row = (JObject)server.Config["configPackData"][level];
				int total = PerArena(row["packCardRewardsTotal"], arena);
				int superb = PerArena(row["packCardRewardsGuaranteedSuperb"], arena);
				int elite = PerArena(row["packCardRewardsGuaranteedElite"], arena);
				Cards(new[] { Math.Max(0, total - superb - elite), superb, elite }, PerArena(row["chanceNewPlayer"], arena));
				int lower = PerArena(row["packCashRewardsLower"], arena);
				int higher = PerArena(row["packCashRewardsHigher"], arena);
				Cash(server.random.Next(lower, Math.Max(lower, higher) + 1));
			}

			public void Finish()
			{
				int count = added.Count + progressIDs.Count + (cash > 0 ? 1 : 0) + (credits > 0 ? 1 : 0);
				account.Game["packData"] = new JObject {
					["rewardCount"] = count,
					["addedPlayers"] = new JArray(added),
					["addedPlayersNum"] = added.Count,
					["levelProgressPlayers"] = new JArray(progressIDs),
					["levelProgressPlayersCount"] = new JArray(progressCounts),
					["levelProgressPlayersNum"] = progressIDs.Count,
					["CreditBonus"] = credits,
					["CashBonus"] = cash,
					["addedManagerCard"] = 0,
				};
				account.Club["numPlayers"] = server.OwnPlayers(account).Count;
			}
		}

		int PackLevels { get { return ((JArray)Config["configPackData"]).Count; } }

		/// <summary>Seconds a slot pack takes to unlock: 5 for level 1, else rules.packUnlockHours.</summary>
		int UnlockSeconds(int level)
		{
			if (level <= 1) return 5;
			int[] hours = Rules["packUnlockHours"].Values<int>().ToArray();
			return hours[Math.Min(level, hours.Length - 1)] * 3600;
		}

		/// <summary>Buys or opens a pack: ps 1-4 a slot pack, else a shop pack by its price, or the free or goal pack.</summary>
		[Action("buypack")]
		JObject BuyPack(Request r)
		{
			Account a = r.Account;
			JObject club = a.Club;
			int pl = r.Int("pl");
			int ps = r.Int("ps");
			int ca = r.Int("ca");
			int now = Now();
			int level, arena, price;

			if (ps >= 1 && ps <= 4) {
				string slot = "slot" + ps + "Pack";
				level = (int)club[slot + "Level"];
				arena = (int)club[slot + "Arena"];
				if (level <= 0 || level >= PackLevels) return GameReply(a, 0);
				int date = (int)club[slot + "Date"];
				int readyAt = date + UnlockSeconds(level);
				if (date > 0 && readyAt <= now) {
					price = 0;
				} else if (ca > 0 && level > 1) {
					// Opening now: one credit per started ten minutes still to wait, at least one.
					int secondsLeft = date > 0 ? readyAt - now : UnlockSeconds(level);
					price = Math.Max(1, (secondsLeft / 60 + 9) / 10);
				} else {
					return GameReply(a, 0);
				}
				if ((int)club["credits"] < price) return GameReply(a, 0);
				club[slot + "Level"] = 0;
				club[slot + "Date"] = 0;
				club[slot + "Arena"] = 0;
			} else {
				if (pl < 0 || pl >= PackLevels) return GameReply(a, 0);
				level = pl;
				arena = ArenaOf(a);
				// The shop shows and charges the first price of the level (Util.GetBuyPackAmount(level, 0)).
				price = PerArena(Config["configPackData"][pl]["buyPackAmount"], 0);
				if (price == 0) {
					// A free level: the goal pack once enough goals are in, else the free pack when its time is up.
					int freeSeconds = (int)Rules["freePackSeconds"];
					if ((int)club["goalPackLevel"] >= (int)Rules["goalPackGoals"]) {
						club["goalPackLevel"] = 0;
						club["goalPackDate"] = now;
					} else if (now >= (int)club["freePackDate"] + freeSeconds) {
						// Two packs build up at most: taking one of two leaves the other ready.
						club["freePackDate"] = now >= (int)club["freePackDate"] + 2 * freeSeconds ? now - freeSeconds : now;
					} else {
						return GameReply(a, 0);
					}
				} else if ((int)club["credits"] < price) {
					return GameReply(a, 0);
				}
			}
			club["credits"] = (int)club["credits"] - price;
			var pack = new PackBuilder(this, a);
			pack.ConfigPack(level, arena);
			pack.Finish();
			return GameReply(a, 1);
		}

		JObject PackSlotReply(Account a, int success)
		{
			JObject club = a.Club;
			var reply = new JObject { ["success"] = success };
			foreach (string key in new[] { "playerRequestTime", "freePackDate", "goalPackLevel", "goalPackDate" }) reply[key] = club[key];
			for (int i = 1; i <= 4; i++) {
				foreach (string part in new[] { "Date", "Level", "Arena" }) reply["slot" + i + "Pack" + part] = club["slot" + i + "Pack" + part];
			}
			return reply;
		}

		/// <summary>Starts a slot pack's unlock; one slot unlocks at a time.</summary>
		[Action("packstart")]
		JObject PackStart(Request r)
		{
			Account a = r.Account;
			JObject club = a.Club;
			int ps = r.Int("ps");
			int now = Now();
			if (ps < 1 || ps > 4) return PackSlotReply(a, 0);
			string slot = "slot" + ps + "Pack";
			if ((int)club[slot + "Level"] <= 0 || (int)club[slot + "Date"] > 0) return PackSlotReply(a, 0);
			for (int i = 1; i <= 4; i++) {
				int date = (int)club["slot" + i + "PackDate"];
				int level = (int)club["slot" + i + "PackLevel"];
				if (level > 0 && date > 0 && date + UnlockSeconds(level) > now) return PackSlotReply(a, 0);
			}
			club[slot + "Date"] = now;
			return PackSlotReply(a, 1);
		}

		/// <summary>The clan's league pack: the reward level its goal total reached, once per league.</summary>
		[Action("claimLeaguePack")]
		JObject ClaimLeaguePack(Request r)
		{
			Account a = r.Account;
			JToken clan = a.Game["clanData"];
			JObject league = (JObject)Config["configLeaguePackData"];
			int[] totals = league["totalLevel"].Values<int>().ToArray();
			int goals = (int?)clan["goalCountTotal"] ?? 0;
			int claimed = (int?)clan["goalCountClaimed"] ?? 0;
			if (claimed != 0 || goals <= totals[0] || ((int?)clan["goalCount"] ?? 0) <= 0) {
				return GameReply(a, 0);
			}
			// The reward of the last level passed, up to level 12 (as the clan screen shows it).
			int passed = totals.Count(t => goals > t);
			int level = Math.Min(passed - 1, 12);
			var pack = new PackBuilder(this, a);
			pack.Cards(new[] {
				(int)(float)league["allXP"][level], (int)(float)league["superbXP"][level], (int)(float)league["eliteXP"][level],
			}, 0);
			pack.Cash((int)league["cash"][level]);
			pack.Finish();
			clan["goalCountClaimed"] = 1;
			return GameReply(a, 1);
		}

		/// <summary>The pack for connecting Facebook, once it is unlocked and not yet claimed.</summary>
		[Action("claimFBPack")]
		JObject ClaimFBPack(Request r)
		{
			Account a = r.Account;
			JToken fb = a.Game["facebookIncentiveData"];
			if (!(bool)fb["connectFreePackUnlocked"] || (bool)fb["connectFreePackClaimed"]) return GameReply(a, 0);
			fb["connectFreePackClaimed"] = true;
			fb["connectFreePackAvailable"] = false;
			var pack = new PackBuilder(this, a);
			pack.ConfigPack((int)Rules["fbConnectPackLevel"], ArenaOf(a));
			pack.Finish();
			return GameReply(a, 1);
		}

		/// <summary>Cash for a friend who accepted a Facebook invite, once per accepted invite.</summary>
		[Action("claimFBInviteReward")]
		JObject ClaimFBInviteReward(Request r)
		{
			Account a = r.Account;
			string requestID = r.Str("requestid");
			string invited = r.Str("invitedcustid");
			var reply = new JObject { ["success"] = false, ["requestid"] = requestID, ["invitedcustid"] = invited };
			JToken invites = a.Game["facebookIncentiveData"]["acceptedInvites"];
			var requests = (JArray)invites["requestID"];
			int at = requests.Values<string>().ToList().IndexOf(requestID);
			if (at < 0) return reply;
			requests.RemoveAt(at);
			((JArray)invites["facebookID"]).RemoveAt(at);
			a.Club["cash"] = (int)a.Club["cash"] + (int)Rules["fbInviteCash"];
			reply["success"] = true;
			return reply;
		}
	}
}
