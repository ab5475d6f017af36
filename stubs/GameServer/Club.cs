// Stand-in for the game's server, club side: the start's data, what the club saves (lineup, deck,
// kits, manager points, name, language, push id), its progress (tutorial, challenges, achievements,
// arena nodes, daily login) and the helpers the other club files share. Every reply is worked out
// from the posted values and the account's state (Account.Game, in the shape of the client's
// GameData); the amounts come from seed.json ("configData", "rules").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>What the server keeps about a club that the client is never sent.</summary>
	public class ClubState
	{
		public int DailyLoginDay = -1;
		public HashSet<string> RedeemedCodes = new HashSet<string>();
		public string PushProvider;
		public string PushRegistrationID;
	}

	public partial class Server
	{
		readonly Random random = new Random(1);
		readonly Dictionary<int, ClubState> clubStates = new Dictionary<int, ClubState>();

		JObject Config { get { return (JObject)Seed["configData"]; } }
		JObject Rules { get { return (JObject)Seed["rules"]; } }

		ClubState StateOf(Account a)
		{
			ClubState s;
			if (!clubStates.TryGetValue(a.CustomerID, out s)) clubStates[a.CustomerID] = s = new ClubState();
			return s;
		}

		static int Today() { return Now() / 86400; }

		// ---- the start ------------------------------------------------------------------------

		/// <summary>The starting squad (newClub.playerDataIDs) as owned players, shown as the first pack.</summary>
		void FillNewClub(JObject game)
		{
			var squad = new JArray();
			foreach (int id in game["playerDataIDs"].Values<int>()) squad.Add(NewOwnPlayer(id));
			game["playerData"] = squad;
			game["clubData"]["numPlayers"] = squad.Count;
			game["packData"]["addedPlayers"] = new JArray(game["playerDataIDs"].Values<int>());
			game["packData"]["addedPlayersNum"] = squad.Count;
			game["packData"]["rewardCount"] = squad.Count;
		}

		/// <summary>The club as the start reads it: the server's clock, today's daily login, the friends, a transfer list.</summary>
		JObject StartGameData(Account a)
		{
			JObject game = a.Game;
			game["serverTime"] = Now();
			// The clan's messages come with the start: later replies carry only newer ones.
			clanMessagesSeen[a.CustomerID] = nextClanMessageID - 1;
			game["claimedDailyLoginToday"] = StateOf(a).DailyLoginDay == Today() ? 1 : 0;
			// The friends as they are now: a friend may have joined or left a clan since.
			FriendsListJson(a);
			TransferList(a);
			return (JObject)game.DeepClone();
		}

		// ---- shared helpers -------------------------------------------------------------------

		/// <summary>The whole club as a GameData-shaped reply, with success set.</summary>
		JObject GameReply(Account a, int success)
		{
			var reply = (JObject)a.Game.DeepClone();
			reply["success"] = success;
			return reply;
		}

		JObject SeedPlayer(int id)
		{
			return Seed["players"].Children<JObject>().FirstOrDefault(p => (int)p["playerDataID"] == id);
		}

		JArray OwnPlayers(Account a) { return (JArray)a.Game["playerData"]; }

		JObject OwnPlayer(Account a, int id)
		{
			return OwnPlayers(a).Children<JObject>().FirstOrDefault(p => (int)p["playerDataID"] == id);
		}

		/// <summary>A seed player as a new card of the club: level 1, no progress, marked new.</summary>
		JObject NewOwnPlayer(int id)
		{
			JObject seed = SeedPlayer(id);
			if (seed == null) throw new BadRequest("unknown player " + id);
			var p = (JObject)seed.DeepClone();
			p["level"] = 1;
			p["levelProgress"] = 0;
			p["newPlayer"] = 1;
			p["playerFitness"] = 5;
			SetLevelValues(p);
			return p;
		}

		/// <summary>The level's target (cards to the next level) and the rating at this level.</summary>
		void SetLevelValues(JObject p)
		{
			int level = (int)p["level"];
			int[] required = Upgrades(p)["requiredCards"].Values<int>().ToArray();
			p["levelTarget"] = level < required.Length ? required[level] : 0;
			p["levelRating"] = Math.Min(99, (int)p["rating"] + level - 1);
		}

		/// <summary>Card tier as the client reckons it: legacy, legend, then the rating boundaries.</summary>
		int CardType(JObject p)
		{
			string retired = (string)p["retired"] ?? "N";
			int rating = (int)p["rating"];
			if (retired == "Y") return 4;
			if (rating == 100 || retired == "U") return 3;
			int[] bounds = Config["configCardBoundaries"].Values<int>().ToArray();
			if (rating < bounds[0]) return 0;
			if (rating < bounds[1]) return 1;
			return 2;
		}

		JObject Upgrades(JObject p) { return (JObject)Config["configPlayerUpgrades"][CardType(p)]; }

		/// <summary>The arena (from 1) of a trophy count: that of the highest node reached; 0 before the first.</summary>
		int ArenaLevel(int gamePoints)
		{
			JObject reached = null;
			foreach (JObject node in Config["arenaLevelData"].Children<JObject>()) {
				if ((int)node["NodeLevel"] <= gamePoints && (reached == null || (int)node["NodeLevel"] >= (int)reached["NodeLevel"])) reached = node;
			}
			return reached == null ? 0 : (int)reached["ArenaLevel"];
		}

		int ArenaOf(Account a) { return ArenaLevel((int)a.Club["gamePoints"]); }

		/// <summary>A per-arena config value (arena 1 is element 0), kept inside the array.</summary>
		static int PerArena(JToken array, int arena)
		{
			int[] values = array.Values<int>().ToArray();
			return values[Math.Max(0, Math.Min(arena - 1, values.Length - 1))];
		}

		/// <summary>Adds manager points; each full xpNextLevel step raises the manager level.</summary>
		void AddManagerPoints(Account a, int points)
		{
			JObject club = a.Club;
			int[] xp = Config["configManagerLevel"]["xpNextLevel"].Values<int>().ToArray();
			int mp = (int)club["managerPoints"] + points;
			int level = (int)club["level"];
			while (level < xp.Length && mp >= xp[level - 1]) {
				mp -= xp[level - 1];
				level++;
			}
			club["managerPoints"] = mp;
			club["level"] = level;
		}

		static int[] IntList(string csv)
		{
			var list = new List<int>();
			foreach (string s in csv.Split(',')) {
				int v;
				if (!int.TryParse(s.Trim(), out v)) throw new BadRequest("not a list of numbers: " + csv);
				list.Add(v);
			}
			return list.ToArray();
		}

		// ---- other addresses ------------------------------------------------------------------

		/// <summary>
		/// Requests to addresses other than sma-ajax.php. The error log (dev-test.php) is taken and
		/// not read; the ghost login (sma-glog.php) needs a support token that cannot be checked here
		/// and is refused; images (GET) are not held here, so they are not found.
		/// </summary>
		string OtherAddress(string method, string path, ref int status)
		{
			if (method == "GET") {
				status = 404;
				return "";
			}
			if (path.EndsWith("sma-glog.php")) {
				status = 403;
				return "{}";
			}
			return "";
		}

		// ---- saving and polling ---------------------------------------------------------------

		[Action("setLastOnlineDate")]
		JObject SetLastOnlineDate(Request r)
		{
			r.Account.Game["lastOnlineDateTS"] = Now();
			return new JObject { ["success"] = 1 };
		}

		[Action("setNewPlayer")]
		JObject SetNewPlayer(Request r)
		{
			JObject p = OwnPlayer(r.Account, r.Int("pid"));
			if (p == null) return new JObject { ["success"] = 0 };
			p["newPlayer"] = 0;
			return new JObject { ["success"] = 1 };
		}

		[Action("saveLineup")]
		JObject SaveLineup(Request r)
		{
			JObject tactics;
			try { tactics = JObject.Parse(r.Str("tacticsdata")); } catch (Newtonsoft.Json.JsonException) { throw new BadRequest("tacticsdata is not JSON"); }
			Account a = r.Account;
			// Only players of the club can stand in the lineup.
			foreach (int id in (tactics["lineup"] ?? new JArray()).Values<int>()) {
				if (OwnPlayer(a, id) == null) return new JObject { ["success"] = 0 };
			}
			var saved = new JObject {
				["formationID"] = tactics["formationID"] ?? 1,
				["lineup"] = tactics["lineup"] ?? new JArray(),
				["powerCards"] = tactics["powerCards"] ?? new JArray(),
			};
			int deck = (int)a.Club["deckIDInUse"];
			a.Game["tacticsDataDecks"][deck - 1] = saved;
			a.Game["tacticsData"] = saved.DeepClone();
			return new JObject { ["success"] = 1 };
		}

		[Action("saveDeck")]
		JObject SaveDeck(Request r)
		{
			Account a = r.Account;
			int deck = r.Int("deckid");
			var decks = (JArray)a.Game["tacticsDataDecks"];
			if (deck < 1 || deck > decks.Count) return new JObject { ["success"] = 0 };
			a.Club["deckIDInUse"] = deck;
			a.Game["tacticsData"] = decks[deck - 1].DeepClone();
			return new JObject { ["success"] = 1 };
		}

		[Action("saveKit")]
		JObject SaveKit(Request r)
		{
			Account a = r.Account;
			int[] owned = a.Game["clubKits"].Values<int>().ToArray();
			var selected = new JArray();
			foreach (string key in new[] { "kit1", "kit2", "kit3" }) {
				int kit = r.Int(key);
				if (kit != 0 && !owned.Contains(kit)) return new JObject { ["success"] = 0 };
				selected.Add(kit);
			}
			a.Game["selectedClubKits"] = selected;
			return new JObject { ["success"] = 1, ["selectedClubKits"] = selected.DeepClone() };
		}

		[Action("setManagerLevelUnlocks")]
		JObject SetManagerLevelUnlocks(Request r)
		{
			Account a = r.Account;
			int[] pts = IntList(r.Str("pts"));
			// One point at level 1 and two more each level, as the level-up screen counts them.
			int available = ((int)a.Club["level"] - 1) * 2 + 1;
			if (pts.Length != 7 || pts.Any(p => p < 0) || pts.Sum() > available) {
				return new JObject { ["success"] = 0, ["managerLevelUnlocksData"] = a.Game["managerLevelUnlocksData"].DeepClone() };
			}
			a.Game["managerLevelUnlocksData"] = new JArray(pts);
			return new JObject { ["success"] = 1, ["managerLevelUnlocksData"] = new JArray(pts) };
		}

		[Action("changeClubName")]
		JObject ChangeClubName(Request r)
		{
			Account a = r.Account;
			JObject club = a.Club;
			string name = r.Str("clubName").Trim();
			int[] prices = Rules["clubNameChangeCredits"].Values<int>().ToArray();
			int counter = (int)club["changeNameCounter"];
			int price = prices[Math.Min(counter, prices.Length - 1)];
			int success = 0;
			// The reply always carries the name, counter and credits: a refused change shows them unchanged.
			if (name.Length >= 3 && (int)club["credits"] >= price) {
				club["clubName"] = name;
				club["changeNameCounter"] = counter + 1;
				club["credits"] = (int)club["credits"] - price;
				success = 1;
			}
			return new JObject {
				["success"] = success,
				["ClubName"] = club["clubName"],
				["ChangeNameCounter"] = club["changeNameCounter"],
				["credits"] = club["credits"],
			};
		}

		[Action("disconnectFacebook")]
		JObject DisconnectFacebook(Request r)
		{
			// No Facebook account is linked here (sign-in fails): there is nothing to unlink.
			return new JObject { ["success"] = 1 };
		}

		[Action("updatelang")]
		JObject UpdateLang(Request r)
		{
			r.Account.Language = r.Str("lang");
			return new JObject { ["success"] = 1 };
		}

		[Action("pushdata")]
		JObject PushData(Request r)
		{
			ClubState s = StateOf(r.Account);
			s.PushProvider = r.Str("pushprovidername");
			s.PushRegistrationID = r.Str("pushregistrationid");
			return new JObject { ["success"] = 1 };
		}

		/// <summary>When the news was last viewed (the client's server-clock time); its unread count starts from it.</summary>
		[Action("setInfoViewedDate")]
		JObject SetInfoViewedDate(Request r)
		{
			r.Account.Club["infoViewedDate"] = r.Int("infoViewedDate");
			return new JObject { ["success"] = 1, ["infoViewedDate"] = r.Account.Club["infoViewedDate"] };
		}

		/// <summary>Another club's profile: its club, squad, line-up and manager level unlocks, as stored.</summary>
		[Action("viewProfile")]
		JObject ViewProfile(Request r)
		{
			Account other;
			if (!accounts.TryGetValue(r.Int("customerId"), out other)) throw new BadRequest("unknown club " + r.Str("customerId"));
			return new JObject {
				["success"] = 1,
				["viewedProfileClubData"] = other.Club.DeepClone(),
				["viewedProfileplayerData"] = other.Game["playerData"].DeepClone(),
				["viewedProfileTacticsData"] = other.Game["tacticsData"].DeepClone(),
				["viewedManagerLevelUnlocksData"] = other.Game["managerLevelUnlocksData"].DeepClone(),
			};
		}

		// ---- progress ---------------------------------------------------------------------------

		[Action("matchEndData")]
		JObject MatchEndData(Request r)
		{
			// Match results reach the real server from the match service, not in this post: the
			// reply is the club as stored. A club whose tutorial is not complete plays no other game
			// than the tutorial (against the bot), so its match end is the tutorial's end.
			if ((int)r.Account.Club["tutorialComplete"] == 0) {
				return SkipTutorial(r);
			}
			return GameReply(r.Account, 1);
		}

		/// <summary>The tutorial complete, skipped or played to its end.</summary>
		[Action("skipTutorial")]
		JObject SkipTutorial(Request r)
		{
			JObject club = r.Account.Club;
			club["tutorialComplete"] = 1;
			club["forceTutorial"] = 0;
			// Two tutorial wins is where the client counts the tutorial as done.
			club["tutorialWins"] = Math.Max(2, (int)club["tutorialWins"]);
			// The tutorial's reward, a level 1 pack, waits in slot 1 (as after a first tutorial win,
			// GameManager.drawInitialScreens), unless the slot holds one.
			if ((int)club["slot1PackLevel"] == 0) {
				club["slot1PackLevel"] = 1;
				club["slot1PackArena"] = 1;
			}
			return GameReply(r.Account, 1);
		}

		[Action("challengeclaimed")]
		JObject ChallengeClaimed(Request r)
		{
			Account a = r.Account;
			int id = r.Int("challengeID");
			var challenges = (JArray)a.Game["challengeData"];
			var reply = new JObject { ["success"] = -1 };
			if (id >= 0 && id < challenges.Count) {
				// Six challenges to an arena; slot (id % 6) sets the progress needed and the reward.
				int arena = id / 6 + 1;
				int slot = id % 6;
				JToken c = challenges[id];
				if (arena <= Math.Max(1, ArenaOf(a)) && (int)c["completed"] == 0 && (int)c["progress"] >= (int)Rules["challengeProgressNeeded"][slot]) {
					c["completed"] = 1;
					a.Club["credits"] = (int)a.Club["credits"] + (int)Rules["challengeCredits"][slot] * arena;
					AddManagerPoints(a, (int)Rules["challengeManagerPoints"][slot] * arena);
					reply["success"] = id;
				}
			}
			reply["challengeData"] = challenges.DeepClone();
			reply["clubData"] = a.Club.DeepClone();
			return reply;
		}

		JObject AchievementReply(Account a, int type, int success)
		{
			return new JObject {
				["success"] = success,
				["AchievementType"] = type,
				["achievementsData"] = a.Game["achievementsData"].DeepClone(),
				["clubData"] = a.Club.DeepClone(),
			};
		}

		[Action("achievementmade")]
		JObject AchievementMade(Request r)
		{
			Account a = r.Account;
			int type = r.Int("achievementtype");
			var list = (JArray)a.Game["achievementsData"];
			if (list.Any(x => (int)x["achievementType"] == type)) return AchievementReply(a, type, 0);
			list.Add(new JObject { ["achievementType"] = type, ["achieved"] = 1, ["claimed"] = 0 });
			return AchievementReply(a, type, 1);
		}

		[Action("achievementclaimed")]
		JObject AchievementClaimed(Request r)
		{
			Account a = r.Account;
			int type = r.Int("achievementtype");
			// The rewards are the client's own table (Achievements), posted with the claim.
			int credits = r.Int("credits");
			int managerPoints = r.Int("managerpoints");
			JToken entry = a.Game["achievementsData"].FirstOrDefault(x => (int)x["achievementType"] == type);
			if (entry == null || (int)entry["achieved"] != 1 || (int)entry["claimed"] != 0 || credits < 0 || managerPoints < 0) {
				return AchievementReply(a, type, 0);
			}
			entry["claimed"] = 1;
			a.Club["credits"] = (int)a.Club["credits"] + credits;
			AddManagerPoints(a, managerPoints);
			return AchievementReply(a, type, 1);
		}

		[Action("claimarenanode")]
		JObject ClaimArenaNode(Request r)
		{
			Account a = r.Account;
			int nid = r.Int("nid");
			JObject node = Config["arenaLevelData"].Children<JObject>().FirstOrDefault(n => (int)n["ArenaLevelID"] == nid);
			var claims = (JArray)a.Game["arenaLevelCustomerData"];
			JToken claim = claims.FirstOrDefault(c => (int)c["ArenaLevelID"] == nid);
			if (node == null || (int)a.Club["gamePoints"] < (int)node["NodeLevel"] || (claim != null && (int)claim["claimed"] == 1)) {
				return GameReply(a, 0);
			}
			if (claim == null) claims.Add(claim = new JObject { ["ArenaLevelID"] = nid });
			claim["achieved"] = 1;
			claim["claimed"] = 1;

			var pack = new PackBuilder(this, a);
			pack.Cash((int)node["Cash"]);
			pack.Credits((int)node["Coins"]);
			int playerID = (int)node["PlayerDataID"];
			if (playerID > 0) {
				// The node's player joins the club, or gives one card of XP if already there.
				a.Game["extraInfo"] = pack.GivePlayer(playerID, 1);
			}
			pack.Finish();
			return GameReply(a, nid);
		}

		[Action("claimDailyLoginPack")]
		JObject ClaimDailyLoginPack(Request r)
		{
			Account a = r.Account;
			ClubState s = StateOf(a);
			if (s.DailyLoginDay == Today()) return GameReply(a, 0);
			var rows = (JArray)a.Game["packRewardData"];
			int count = (int)a.Game["dailyLoginCount"];
			JToken row = rows[count % rows.Count];
			var pack = new PackBuilder(this, a);
			pack.Cards(new[] { (int)row["GoodXP"], (int)row["SuperbXP"], (int)row["UltimateXP"] }, (int)row["NewPlayerChance"]);
			pack.Cash((int)row["Cash"]);
			pack.Credits((int)row["Credits"]);
			pack.Finish();
			s.DailyLoginDay = Today();
			a.Game["claimedDailyLoginToday"] = 1;
			a.Game["dailyLoginCount"] = count + 1;
			return GameReply(a, 1);
		}

		[Action("claimRedeemCode")]
		JObject ClaimRedeemCode(Request r)
		{
			Account a = r.Account;
			string code = r.Str("rdc").Trim().ToUpperInvariant();
			JToken entry = Rules["redeemCodes"].FirstOrDefault(c => ((string)c["code"]).ToUpperInvariant() == code);
			// failureID 0: no such code; 1: already used by this club.
			if (entry == null) return new JObject { ["success"] = 0, ["failureID"] = 0 };
			ClubState s = StateOf(a);
			if (s.RedeemedCodes.Contains(code)) return new JObject { ["success"] = 0, ["failureID"] = 1 };
			s.RedeemedCodes.Add(code);
			var pack = new PackBuilder(this, a);
			pack.ConfigPack((int)entry["packLevel"], ArenaOf(a));
			pack.Finish();
			return GameReply(a, 1);
		}
	}
}
