// Stand-in for the game's server, players: upgrading a card (the cards and cash of
// configPlayerUpgrades), the transfer list of seed players, buying from it with cash and releasing
// a player from the squad.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// Raises a player one level: his progress must reach the level's requiredCards and the
		/// club must have its requriedGold in cash; both are spent, and the level's xpGained goes
		/// to the manager.
		/// </summary>
		[Action("upgradeplayer")]
		JObject UpgradePlayer(Request r)
		{
			Account a = r.Account;
			JObject p = OwnPlayer(a, r.Int("pid"));
			if (p == null) return GameReply(a, 0);
			JObject upgrades = Upgrades(p);
			int[] cards = upgrades["requiredCards"].Values<int>().ToArray();
			int[] gold = upgrades["requriedGold"].Values<int>().ToArray();
			int[] xp = upgrades["xpGained"].Values<int>().ToArray();
			int level = (int)p["level"];
			if (level >= cards.Length || level >= gold.Length) return GameReply(a, 0);
			if ((int)p["levelProgress"] < cards[level] || (int)a.Club["cash"] < gold[level]) return GameReply(a, 0);
			p["levelProgress"] = (int)p["levelProgress"] - cards[level];
			a.Club["cash"] = (int)a.Club["cash"] - gold[level];
			p["level"] = level + 1;
			SetLevelValues(p);
			AddManagerPoints(a, level < xp.Length ? xp[level] : 0);
			return GameReply(a, 1);
		}

		/// <summary>The transfer list: seed players on offer until TransferTime, then a new draw.</summary>
		JArray TransferList(Account a)
		{
			var list = a.Game["transferData"] as JArray;
			int now = Now();
			if (list != null && list.Count > 0 && (int)list[0]["TransferTime"] > now) return list;
			int until = now + (int)Rules["transferListSeconds"];
			List<JObject> pool = Seed["players"].Children<JObject>().ToList();
			list = new JArray();
			int size = Math.Min((int)Rules["transferListSize"], pool.Count);
			while (list.Count < size) {
				JObject pick = pool[random.Next(pool.Count)];
				pool.Remove(pick);
				var offer = (JObject)pick.DeepClone();
				offer["level"] = 1;
				offer["levelProgress"] = 0;
				offer["TransferTime"] = until;
				SetLevelValues(offer);
				list.Add(offer);
			}
			a.Game["transferData"] = list;
			return list;
		}

		[Action("getTransferList")]
		JObject GetTransferList(Request r)
		{
			return new JObject { ["success"] = 1, ["PlayerData"] = TransferList(r.Account).DeepClone() };
		}

		/// <summary>
		/// Buys cards of a player on the transfer list for cash (coinValue each; multiBuy buys the
		/// rules' number of cards at the rules' price factor). success is the player's id.
		/// </summary>
		[Action("buyplayer")]
		JObject BuyPlayer(Request r)
		{
			Account a = r.Account;
			int pid = r.Int("pid");
			bool multi = string.Equals(r.Str("multiBuy"), "true", StringComparison.OrdinalIgnoreCase);
			JObject offer = TransferList(a).Children<JObject>().FirstOrDefault(p => (int)p["playerDataID"] == pid);
			if (offer == null) return GameReply(a, 0);
			string kind = CardType(offer) == 0 ? "standard" : "other";
			int price = (int)offer["coinValue"] * (multi ? (int)Rules["multiBuyPriceFactor"][kind] : 1);
			int cards = multi ? (int)Rules["multiBuyCards"][kind] : 1;
			JObject own = OwnPlayer(a, pid);
			if (own != null && (int)own["level"] >= Upgrades(own)["requiredCards"].Count()) return GameReply(a, 0);
			if ((int)a.Club["cash"] < price) return GameReply(a, 0);
			a.Club["cash"] = (int)a.Club["cash"] - price;
			var pack = new PackBuilder(this, a);
			a.Game["extraInfo"] = pack.GivePlayer(pid, cards);
			pack.Finish();
			return GameReply(a, pid);
		}

		/// <summary>Releases a player from the club; a player in a deck's lineup stays. success is the player's id.</summary>
		[Action("sellplayer")]
		JObject SellPlayer(Request r)
		{
			Account a = r.Account;
			int pid = r.Int("pid");
			JObject p = OwnPlayer(a, pid);
			bool inLineup = a.Game["tacticsDataDecks"].Any(d => d["lineup"].Values<int>().Contains(pid));
			if (p == null || inLineup) return GameReply(a, 0);
			p.Remove();
			var ids = (JArray)a.Game["playerDataIDs"];
			ids.Where(t => (int)t == pid).ToList().ForEach(t => t.Remove());
			a.Club["numPlayers"] = OwnPlayers(a).Count;
			return GameReply(a, pid);
		}
	}
}
