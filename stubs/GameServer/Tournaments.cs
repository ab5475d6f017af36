// Stand-in for the game's server: tournaments. The tournament types are the seed's
// "tournamentList" (the client's TournamentTypeData); the other entrants a tournament is filled
// with are the seed's "tournamentBots". Replies have the shape Tournaments.ParseTournamentData
// reads: TournamentID, TypeID, State, CurrentRound, Winner, CreatorID, Clubs[], Fixtures[].
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// The client's states (Tournaments.TOURNAMENT_STATE_* and TOURNAMENT_FIXTURE_*).
		const int TournamentOpen = 0, TournamentInPlay = 1, TournamentComplete = 2;
		const int FixtureNotStarted = 0, FixtureComplete = 1, FixtureFailed = 2;
		// Penalties the client reads as "none" (TournamentFixture.homePens).
		const int NoPens = 100;

		class TournamentEntrant
		{
			public int CustomerID, ClubID, ClanBadgeID;
			public string ClubName;
			public bool Bot, Left;
		}

		class TournamentState
		{
			public int ID, State, CurrentRound, Winner;
			public JObject Type;
			public bool PrizeClaimed;
			public readonly List<TournamentEntrant> Entrants = new List<TournamentEntrant>();
			public readonly List<JObject> Fixtures = new List<JObject>();
			public int TypeID { get { return IntOf(Type, "TypeID"); } }
			public int MaxUsers { get { return Math.Max(2, IntOf(Type, "MaxUsers")); } }
		}

		readonly Dictionary<int, TournamentState> tournamentTable = new Dictionary<int, TournamentState>();
		int nextTournamentID = 1;
		int nextTournamentFixtureID = 1;

		JObject TournamentType(int typeID)
		{
			var list = Seed["tournamentList"] as JArray;
			return list == null ? null : list.OfType<JObject>().FirstOrDefault(t => IntOf(t, "TypeID") == typeID);
		}

		TournamentEntrant EntrantOf(TournamentState t, Account a)
		{
			return t.Entrants.FirstOrDefault(e => !e.Bot && !e.Left && e.CustomerID == a.CustomerID);
		}

		/// <summary>The tournament the post names, if the sender is (still) in it.</summary>
		TournamentState PostersTournament(Request r, string field)
		{
			TournamentState t;
			if (!tournamentTable.TryGetValue(r.Int(field), out t) || EntrantOf(t, r.Account) == null) return null;
			return t;
		}

		void ClearTournament(Account a, TournamentState t)
		{
			if (IntOf(a.Club, "tournamentID") != t.ID) return;
			a.Club["tournamentID"] = 0;
			a.Club["tournamentTypeID"] = 0;
		}

		JObject TournamentJson(TournamentState t, int success)
		{
			return new JObject {
				["success"] = success,
				["TournamentID"] = t.ID,
				["TypeID"] = t.TypeID,
				["State"] = t.State,
				["CurrentRound"] = t.CurrentRound,
				["Winner"] = t.Winner,
				["CreatorID"] = IntOf(t.Type, "CreatorID"),
				["Clubs"] = new JArray(t.Entrants.Select(e => new JObject {
					["ClubName"] = e.ClubName,
					["ClubID"] = e.ClubID,
					["CustomerID"] = e.CustomerID,
					["WorldCupCountryID"] = 0,
				})),
				["Fixtures"] = new JArray(t.Fixtures.Select(f => f.DeepClone())),
			};
		}

		static JObject NoTournamentJson()
		{
			return new JObject { ["success"] = 0, ["State"] = TournamentOpen, ["Clubs"] = new JArray(), ["Fixtures"] = new JArray() };
		}

		// ---- the draw and the rounds ----------------------------------------------------------

		JObject NewFixture(TournamentState t, TournamentEntrant home, TournamentEntrant away)
		{
			int id = nextTournamentFixtureID++;
			var f = new JObject {
				["TournamentFixtureID"] = id,
				["FixtureID"] = id,
				["Round"] = t.CurrentRound,
				["HomeCustomerID"] = home.CustomerID,
				["AwayCustomerID"] = away.CustomerID,
				["HomeClubID"] = home.ClubID,
				["AwayClubID"] = away.ClubID,
				["HomeClanBadgeID"] = home.ClanBadgeID,
				["AwayClanBadgeID"] = away.ClanBadgeID,
				["HomeScore"] = 0,
				["AwayScore"] = 0,
				["HomePens"] = NoPens,
				["AwayPens"] = NoPens,
				["Completed"] = FixtureNotStarted,
				["MatchTime"] = 0,
				["RoomID"] = "",
			};
			t.Fixtures.Add(f);
			return f;
		}

		TournamentEntrant Entrant(TournamentState t, int customerID)
		{
			return t.Entrants.First(e => e.CustomerID == customerID);
		}

		static int FixtureWinner(JObject f)
		{
			int hp = IntOf(f, "HomePens", NoPens), ap = IntOf(f, "AwayPens", NoPens);
			bool home = hp != NoPens || ap != NoPens ? hp > ap : IntOf(f, "HomeScore") >= IntOf(f, "AwayScore");
			return home ? IntOf(f, "HomeCustomerID") : IntOf(f, "AwayCustomerID");
		}

		/// <summary>Ends a fixture with the given side winning by the type's goal target.</summary>
		void FinishFixture(TournamentState t, JObject f, bool homeWins, int loserGoals, int state)
		{
			int goals = Math.Max(1, IntOf(t.Type, "ruleGoals", 3));
			f["HomeScore"] = homeWins ? goals : loserGoals;
			f["AwayScore"] = homeWins ? loserGoals : goals;
			f["Completed"] = state;
		}

		/// <summary>Fixtures between two bot clubs are decided at the draw (seeded by the fixture's id).</summary>
		void PlayBotFixtures(TournamentState t)
		{
			foreach (JObject f in t.Fixtures.Where(f => IntOf(f, "Round") == t.CurrentRound && IntOf(f, "Completed") == FixtureNotStarted)) {
				if (!Entrant(t, IntOf(f, "HomeCustomerID")).Bot || !Entrant(t, IntOf(f, "AwayCustomerID")).Bot) continue;
				var dice = new Random(IntOf(f, "TournamentFixtureID"));
				int goals = Math.Max(1, IntOf(t.Type, "ruleGoals", 3));
				FinishFixture(t, f, dice.Next(2) == 0, dice.Next(goals), FixtureComplete);
			}
		}

		void DrawRound(TournamentState t, List<TournamentEntrant> sides)
		{
			for (int i = 0; i + 1 < sides.Count; i += 2) NewFixture(t, sides[i], sides[i + 1]);
			PlayBotFixtures(t);
		}

		/// <summary>Fills the open places with bot clubs, then draws round one (clubs first, in joining order).</summary>
		void StartTournament(TournamentState t)
		{
			var bots = (Seed["tournamentBots"] as JArray ?? new JArray()).OfType<JObject>().ToList();
			foreach (JObject b in bots) {
				if (t.Entrants.Count >= t.MaxUsers) break;
				if (t.Entrants.Any(e => e.CustomerID == IntOf(b, "CustomerID"))) continue;
				t.Entrants.Add(new TournamentEntrant { CustomerID = IntOf(b, "CustomerID"), ClubID = IntOf(b, "ClubID"), ClubName = StrOf(b, "ClubName"), Bot = true });
			}
			if (t.Entrants.Count < t.MaxUsers) throw new BadRequest("the seed has too few tournamentBots for " + t.MaxUsers + " clubs");
			t.State = TournamentInPlay;
			t.CurrentRound = 1;
			foreach (TournamentEntrant e in t.Entrants.Where(e => !e.Bot)) {
				Account a = AccountByCustomer(e.CustomerID);
				a.Club["tournamentsPlayed"] = IntOf(a.Club, "tournamentsPlayed") + 1;
			}
			DrawRound(t, t.Entrants.OrderBy(e => e.Bot).ToList());
			AdvanceTournament(t);
		}

		/// <summary>When every fixture of the round is over, the winners meet in the next; one winner ends it.</summary>
		void AdvanceTournament(TournamentState t)
		{
			while (t.State == TournamentInPlay) {
				var round = t.Fixtures.Where(f => IntOf(f, "Round") == t.CurrentRound).ToList();
				if (round.Any(f => IntOf(f, "Completed") != FixtureComplete && IntOf(f, "Completed") != FixtureFailed)) return;
				var winners = round.Select(f => Entrant(t, FixtureWinner(f))).ToList();
				if (winners.Count <= 1) {
					t.State = TournamentComplete;
					t.Winner = winners.Count == 1 ? winners[0].CustomerID : 0;
					Account champion = winners.Count == 1 && !winners[0].Bot ? AccountByCustomer(t.Winner) : null;
					if (champion != null) {
						champion.Club["tournamentsWon"] = IntOf(champion.Club, "tournamentsWon") + 1;
						champion.Club["gamePoints"] = IntOf(champion.Club, "gamePoints") + IntOf(t.Type, "TrophyAmount");
						if (IntOf(champion.Club, "gamePoints") > IntOf(champion.Club, "highestGamePoints")) champion.Club["highestGamePoints"] = champion.Club["gamePoints"];
					}
					return;
				}
				t.CurrentRound++;
				DrawRound(t, winners);
			}
		}

		// ---- handlers ---------------------------------------------------------------------------

		[Action("joinTournament")]
		JObject JoinTournament(Request r)
		{
			Account a = r.Account;
			JObject type = TournamentType(r.Int("tournamentTypeId"));
			TournamentState current;
			bool inOne = tournamentTable.TryGetValue(IntOf(a.Club, "tournamentID"), out current) && EntrantOf(current, a) != null && current.State != TournamentComplete;
			int arena = ArenaOf(a);
			if (type == null || inOne || IntOf(a.Club, "credits") < IntOf(type, "EntryFee")
				|| arena < IntOf(type, "minUserArenaLevel") || arena > IntOf(type, "maxUserArenaLevel")) {
				return new JObject { ["success"] = 0, ["MaintenanceModeSoon"] = 0 };
			}
			a.Club["credits"] = IntOf(a.Club, "credits") - IntOf(type, "EntryFee");
			TournamentState t = tournamentTable.Values.FirstOrDefault(x => x.State == TournamentOpen && x.TypeID == IntOf(type, "TypeID") && x.Entrants.Count < x.MaxUsers);
			if (t == null) {
				t = new TournamentState { ID = nextTournamentID++, Type = type, State = TournamentOpen };
				tournamentTable[t.ID] = t;
			}
			ClanState clan = ClanOf(a);
			t.Entrants.Add(new TournamentEntrant {
				CustomerID = a.CustomerID,
				ClubID = IntOf(a.Club, "clubID"),
				ClubName = StrOf(a.Club, "clubName"),
				ClanBadgeID = clan == null ? 0 : clan.BadgeID,
			});
			a.Club["tournamentID"] = t.ID;
			a.Club["tournamentTypeID"] = t.TypeID;
			if (t.Entrants.Count >= t.MaxUsers) StartTournament(t);
			return TournamentJson(t, 1);
		}

		/// <summary>
		/// Polling returns the tournament as stored. An open tournament that is polled is not waited
		/// on any longer: its free places go to bot clubs and round one is drawn.
		/// </summary>
		[Action("getTournamentData")]
		JObject GetTournamentData(Request r)
		{
			TournamentState t = PostersTournament(r, "tournamentId");
			if (t == null) return NoTournamentJson();
			if (t.State == TournamentOpen) StartTournament(t);
			return TournamentJson(t, 1);
		}

		[Action("tournamentPoll")]
		JObject TournamentPoll(Request r)
		{
			return GetTournamentData(r);
		}

		[Action("leaveOpenTournament")]
		JObject LeaveOpenTournament(Request r)
		{
			TournamentState t = PostersTournament(r, "tournamentId");
			if (t == null || t.State != TournamentOpen) return new JObject { ["success"] = 0 };
			t.Entrants.Remove(EntrantOf(t, r.Account));
			ClearTournament(r.Account, t);
			if (!t.Entrants.Any(e => !e.Bot)) tournamentTable.Remove(t.ID);
			return new JObject { ["success"] = 1 };
		}

		[Action("leaveTournament")]
		JObject LeaveTournament(Request r)
		{
			TournamentState t = PostersTournament(r, "tournamentId");
			if (t == null) return new JObject { ["success"] = 0 };
			TournamentEntrant me = EntrantOf(t, r.Account);
			if (t.State == TournamentOpen) {
				t.Entrants.Remove(me);
				if (!t.Entrants.Any(e => !e.Bot)) tournamentTable.Remove(t.ID);
			} else {
				me.Left = true;
				// A fixture not yet played is given to the other side.
				foreach (JObject f in t.Fixtures.Where(f => IntOf(f, "Completed") == FixtureNotStarted
					&& (IntOf(f, "HomeCustomerID") == me.CustomerID || IntOf(f, "AwayCustomerID") == me.CustomerID)).ToList()) {
					FinishFixture(t, f, IntOf(f, "AwayCustomerID") == me.CustomerID, 0, FixtureFailed);
				}
				AdvanceTournament(t);
			}
			ClearTournament(r.Account, t);
			return new JObject { ["success"] = 1 };
		}

		/// <summary>The winner's prize pack (the type's coins, cash, XP cards and player), once.</summary>
		[Action("claimTournamentPack")]
		JObject ClaimTournamentPack(Request r)
		{
			Account a = r.Account;
			TournamentState t;
			if (!tournamentTable.TryGetValue(r.Int("tnid"), out t) || t.TypeID != r.Int("ttid") || t.State != TournamentComplete
				|| t.Winner != a.CustomerID || t.PrizeClaimed) {
				return GameReply(a, 0);
			}
			t.PrizeClaimed = true;
			JObject type = t.Type;
			var pack = new PackBuilder(this, a);
			pack.Cards(new[] { Math.Max(0, IntOf(type, "GoodXP")), Math.Max(0, IntOf(type, "SuperbXP")), Math.Max(0, IntOf(type, "UltimateXP")) }, IntOf(type, "NewPlayerChance"));
			pack.Cash(Math.Max(0, IntOf(type, "Cash")));
			pack.Credits(Math.Max(0, IntOf(type, "Credits")));
			if (IntOf(type, "PlayerDataID") > 0) pack.GivePlayer(IntOf(type, "PlayerDataID"), 1);
			pack.Finish();
			return GameReply(a, 1);
		}
	}
}
