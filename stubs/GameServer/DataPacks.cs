// Stand-in for the game's server: data packs (sets of player names and pictures a club can choose,
// vote on, and make its own). The packs start as the seed's "dataPacks"; a club's choice is kept in
// its GameData copy (dataPackData, dataPackID, dataPackName, dataPackVote, dataPackRating,
// dataPackChanged). Replies have the shape of the client's DPDataDownload / DPPack.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		class DataPackState
		{
			public int ID, Owner;
			public string Name;
			public JArray Pack;
			// customerID -> 1 like, 0 dislike.
			public readonly Dictionary<int, int> Votes = new Dictionary<int, int>();
			public int Rating { get { return Votes.Count == 0 ? 0 : Votes.Values.Count(v => v == 1) * 100 / Votes.Count; } }
		}

		Dictionary<int, DataPackState> dataPackTable;

		Dictionary<int, DataPackState> DataPacks()
		{
			if (dataPackTable == null) {
				dataPackTable = new Dictionary<int, DataPackState>();
				foreach (JObject p in (Seed["dataPacks"] as JArray ?? new JArray()).OfType<JObject>()) {
					var d = new DataPackState { ID = IntOf(p, "DataPackID"), Name = StrOf(p, "Name"), Owner = IntOf(p, "OwnerCustomerID"), Pack = (JArray)(p["pack"] ?? new JArray()).DeepClone() };
					dataPackTable[d.ID] = d;
				}
			}
			return dataPackTable;
		}

		DataPackState PostedDataPack(Request r)
		{
			DataPackState d;
			if (!DataPacks().TryGetValue(r.Int("dataPackID"), out d)) throw new BadRequest("unknown data pack " + r.Str("dataPackID"));
			return d;
		}

		DataPackState OwnDataPack(Account a)
		{
			return DataPacks().Values.FirstOrDefault(d => d.Owner == a.CustomerID && a.CustomerID != 0);
		}

		static int VoteOf(DataPackState d, Account a)
		{
			int v;
			return d.Votes.TryGetValue(a.CustomerID, out v) ? v : -1;
		}

		/// <summary>A pack as DPDataDownload, seen by the account.</summary>
		JObject DataPackJson(DataPackState d, Account a)
		{
			DataPackState own = OwnDataPack(a);
			return new JObject {
				["success"] = 1,
				["pack"] = d.Pack.DeepClone(),
				["dataPackID"] = d.ID,
				["Name"] = d.Name,
				["dataPackVote"] = VoteOf(d, a),
				["dataPackRating"] = d.Rating,
				["dataPackOwnID"] = own == null ? -1 : own.ID,
				["dataPackNumVotes"] = d.Votes.Count,
				["dataPackChanged"] = IntOf(a.Game, "dataPackChanged"),
				["numPackEditSlots"] = IntOf(a.Game, "numPackEditSlots"),
			};
		}

		/// <summary>The account now uses the pack: its GameData copy follows.</summary>
		void UseDataPack(Account a, DataPackState d)
		{
			a.Game["dataPackData"] = d.Pack.DeepClone();
			a.Game["dataPackID"] = d.ID;
			a.Game["dataPackName"] = d.Name;
			a.Game["dataPackVote"] = VoteOf(d, a);
			a.Game["dataPackRating"] = d.Rating;
			a.Game["dataPackChanged"] = 1;
		}

		[Action("getDataPackList")]
		JObject GetDataPackList(Request r)
		{
			DataPackState own = OwnDataPack(r.Account);
			var list = DataPacks().Values.OrderByDescending(d => d.Rating).ThenBy(d => d.ID)
				.Select(d => new JObject { ["DataPackID"] = d.ID, ["Name"] = d.Name, ["Rating"] = d.Rating });
			return new JObject { ["success"] = 1, ["packList"] = new JArray(list), ["dataPackOwnID"] = own == null ? -1 : own.ID };
		}

		[Action("getDataPack")]
		JObject GetDataPack(Request r)
		{
			return DataPackJson(PostedDataPack(r), r.Account);
		}

		[Action("setDataPack")]
		JObject SetDataPack(Request r)
		{
			DataPackState d = PostedDataPack(r);
			UseDataPack(r.Account, d);
			return DataPackJson(d, r.Account);
		}

		[Action("voteDataPack")]
		JObject VoteDataPack(Request r)
		{
			DataPackState d = PostedDataPack(r);
			int vote = r.Int("vote");
			if (vote != 0 && vote != 1) throw new BadRequest("vote is 0 or 1");
			d.Votes[r.Account.CustomerID] = vote;
			// Every club using the pack sees its new rating.
			foreach (Account a in accounts.Values.Where(a => IntOf(a.Game, "dataPackID") == d.ID)) {
				a.Game["dataPackRating"] = d.Rating;
				a.Game["dataPackVote"] = VoteOf(d, a);
			}
			return DataPackJson(d, r.Account);
		}

		/// <summary>The id of another club's pack with this name, or -1 when the name is free.</summary>
		int DataPackNamedBy(string name, Account a)
		{
			DataPackState d = DataPacks().Values.FirstOrDefault(x => x.Owner != a.CustomerID && string.Equals(x.Name.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase));
			return d == null ? -1 : d.ID;
		}

		[Action("checkPack")]
		JObject CheckPack(Request r)
		{
			string name = r.Str("dataPackName");
			return new JObject { ["success"] = 1, ["dataPackID"] = DataPackNamedBy(name, r.Account), ["dataPackName"] = name };
		}

		[Action("ownPackDetails")]
		JObject OwnPackDetails(Request r)
		{
			DataPackState own = OwnDataPack(r.Account);
			return new JObject { ["success"] = 1, ["dataPackID"] = own == null ? -1 : own.ID, ["dataPackName"] = own == null ? "" : own.Name };
		}

		/// <summary>
		/// Saves the club's own pack (made on its first save) from the posted name and the fn-, ln-,
		/// url- and urla- fields of each player, and the club uses it from then on.
		/// </summary>
		[Action("editDataPack")]
		JObject EditDataPack(Request r)
		{
			Account a = r.Account;
			string name = r.Str("dataPackName").Trim();
			if (name == "") throw new BadRequest("empty data pack name");
			if (DataPackNamedBy(name, a) != -1) throw new BadRequest("data pack name in use");
			DataPackState own = OwnDataPack(a);
			JArray before = own != null ? own.Pack : (a.Game["dataPackData"] as JArray ?? new JArray());
			var pack = new JArray();
			foreach (string key in r.Form.Keys.Where(k => k.StartsWith("fn-")).ToList()) {
				int id;
				if (!int.TryParse(key.Substring(3), out id)) throw new BadRequest("bad field " + key);
				string fn = r.Str("fn-" + id), ln = r.Str("ln-" + id);
				JToken old = before.FirstOrDefault(p => IntOf(p, "PlayerDataID") == id);
				string nick = old != null && StrOf(old, "Nickname") != "" ? StrOf(old, "Nickname") : (fn.Length > 0 ? fn.Substring(0, 1) + ". " : "") + ln;
				pack.Add(new JObject {
					["PlayerDataID"] = id,
					["Forename"] = fn,
					["Surname"] = ln,
					["Nickname"] = nick,
					["ImageURL"] = r.Str("url-" + id, ""),
					["ImageURLAction"] = r.Str("urla-" + id, ""),
				});
			}
			if (own == null) {
				own = new DataPackState { ID = DataPacks().Keys.DefaultIfEmpty(0).Max() + 1, Owner = a.CustomerID };
				dataPackTable[own.ID] = own;
			}
			own.Name = name;
			own.Pack = pack;
			UseDataPack(a, own);
			return DataPackJson(own, a);
		}
	}
}
