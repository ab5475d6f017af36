// Stand-in for the game's server: the club-group (clan) postactions. Clans live in memory; every
// member's GameData copy (Game["clanData"] and the clan fields of clubData) is rewritten whenever
// its clan changes, so any reply that hands back the account's GameData shows the clan as it is.
// Replies of the actions the client sends over its socket have the shapes of the handlers that
// read them (Clan.PushedClanMessageHandler, SendPlayerRequestDataHandler, sendPlayerDonationCallBack, ...).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Client's Clan.ClanMessageType, in order.
		const int MsgGeneral = 0, MsgJoin = 1, MsgLeave = 2, MsgDonation = 3, MsgFriendlyRequested = 5, MsgSharedMatch = 6,
			MsgPromote = 8, MsgDemote = 9, MsgKick = 10;
		// Roles as the client shows them: 2 manager, 1 assistant manager, 0 coach.
		const int RoleLeader = 2, RoleAssistant = 1, RoleMember = 0;
		// The client's member cap (ModalController.4: "/ 50").
		const int ClanMaxMembers = 50;
		// The client's request clock: a new request after playerRequestTime + 7200 + 18000.
		const int PlayerRequestWait = 7200 + 18000;
		// configPackData rows (ConfigData.CONFIG_PACK and its comment).
		const int RowRequestStandard = 2, RowRequestSuperb = 3, RowDonateStandard = 4, RowDonateHigher = 5, RowDonateDaily = 6;

		class ClanMember
		{
			public int CustomerID;
			public int Role;
			public int Joined;
			public int DonatedWeekly;
		}

		class ClanState
		{
			public int ID;
			public string Name, Tag, Description;
			public int Type, RequiredTrophies, CountryCode, BadgeID, HomeKitID, Created;
			public readonly List<ClanMember> Members = new List<ClanMember>();
			public readonly List<JObject> Messages = new List<JObject>();
		}

		readonly Dictionary<int, ClanState> clanTable = new Dictionary<int, ClanState>();
		// Day number of each account's donatedDaily count (it starts again each day).
		readonly Dictionary<int, int> donationDayTable = new Dictionary<int, int>();
		int nextClanID = 1;
		int nextClanMessageID = 1;
		// The last clan message id each member has had (in a reply with the clan's messages).
		readonly Dictionary<int, int> clanMessagesSeen = new Dictionary<int, int>();

		// ---- small helpers shared by the social handlers ------------------------------------

		static int IntOf(JToken t, string key, int fallback = 0)
		{
			JToken v = t == null ? null : t[key];
			if (v == null || v.Type == JTokenType.Null) return fallback;
			int i;
			return int.TryParse(v.ToString(), out i) ? i : fallback;
		}

		static string StrOf(JToken t, string key)
		{
			JToken v = t == null ? null : t[key];
			return v == null || v.Type == JTokenType.Null ? "" : v.ToString();
		}

		Account AccountByCustomer(int customerID)
		{
			Account a;
			return accounts.TryGetValue(customerID, out a) ? a : null;
		}

		static JArray ArrayIn(JObject o, string key)
		{
			var arr = o[key] as JArray;
			if (arr == null) {
				arr = new JArray();
				o[key] = arr;
			}
			return arr;
		}

		static JObject PlayerIn(Account a, int playerDataID)
		{
			var players = a.Game["playerData"] as JArray;
			if (players == null) return null;
			return players.OfType<JObject>().FirstOrDefault(p => IntOf(p, "playerDataID") == playerDataID);
		}

		/// <summary>A configPackData row's value for an arena (read at arena level - 1, as the client does).</summary>
		int ConfigRow(int row, int arena)
		{
			var rows = Config["configPackData"] as JArray;
			if (rows == null || row >= rows.Count) throw new BadRequest("the seed has no configPackData row " + row);
			return PerArena(rows[row]["arenaData"], arena);
		}

		static string DateText(int unixSeconds)
		{
			return DateTimeOffset.FromUnixTimeSeconds(unixSeconds).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss");
		}

		// ---- clan state -----------------------------------------------------------------------

		ClanState ClanOf(Account a)
		{
			ClanState c;
			return clanTable.TryGetValue(IntOf(a.Club, "clanID"), out c) && c.Members.Any(m => m.CustomerID == a.CustomerID) ? c : null;
		}

		/// <summary>The sender's clan, which must be the one the post names.</summary>
		ClanState PostersClan(Request r)
		{
			ClanState c = ClanOf(r.Account);
			if (c == null || c.ID != r.Int("clanId")) throw new BadRequest("not a member of club " + r.Str("clanId"));
			return c;
		}

		static ClanMember MemberOf(ClanState c, int customerID)
		{
			return c.Members.FirstOrDefault(m => m.CustomerID == customerID);
		}

		JObject ClanMemberJson(ClanMember m)
		{
			Account a = AccountByCustomer(m.CustomerID);
			return new JObject {
				["clubID"] = IntOf(a.Club, "clubID"),
				["clubName"] = StrOf(a.Club, "clubName"),
				["customerID"] = m.CustomerID,
				["level"] = IntOf(a.Club, "level"),
				["gamePoints"] = IntOf(a.Club, "gamePoints"),
				["clanRoleID"] = m.Role,
				["offlineStatus"] = a.SessionID == null ? 1 : 0,
				["goalCount"] = 0,
				["goalCountClaimed"] = 0,
			};
		}

		int ClanScore(ClanState c)
		{
			return c.Members.Sum(m => IntOf(AccountByCustomer(m.CustomerID).Club, "gamePoints"));
		}

		/// <summary>The clan in the shape of the client's ClanData; messages only when asked for.</summary>
		JObject ClanDataJson(ClanState c, bool withMessages)
		{
			var o = new JObject {
				["clanID"] = c.ID,
				["clanName"] = c.Name,
				["clanTag"] = c.Tag,
				["numClanMembers"] = c.Members.Count,
				["clanScore"] = ClanScore(c),
				["clanType"] = c.Type,
				["requiredTrophies"] = c.RequiredTrophies,
				["weeklyDonations"] = c.Members.Sum(m => m.DonatedWeekly),
				["description"] = c.Description,
				["countryCode"] = c.CountryCode,
				["badgeID"] = c.BadgeID,
				["homeKitID"] = c.HomeKitID,
				["onlineCount"] = c.Members.Count(m => AccountByCustomer(m.CustomerID).SessionID != null),
				["clanMembers"] = new JArray(c.Members.Select(ClanMemberJson)),
				["goalCountTotal"] = 0,
				["goalCountTime"] = c.Created,
				["goalCount"] = 0,
				["goalCountClaimed"] = 0,
				["clanMessages"] = withMessages ? new JArray(c.Messages.Select(m => m.DeepClone())) : new JArray(),
			};
			return o;
		}

		static JObject NoClanData()
		{
			return new JObject { ["clanID"] = 0, ["clanName"] = "", ["clanMembers"] = new JArray(), ["clanMessages"] = new JArray() };
		}

		/// <summary>Writes the clan into every member's GameData copy.</summary>
		void SyncClan(ClanState c)
		{
			foreach (ClanMember m in c.Members) {
				Account a = AccountByCustomer(m.CustomerID);
				a.Game["clanData"] = ClanDataJson(c, true);
				a.Club["clanID"] = c.ID;
				a.Club["clanName"] = c.Name;
				a.Club["clanBadgeID"] = c.BadgeID;
				a.Club["clanRoleID"] = m.Role;
			}
		}

		/// <summary>Takes the account out of its clan (the leader's place passes on; an empty clan goes).</summary>
		void RemoveFromClan(Account a, ClanState c)
		{
			ClanMember m = MemberOf(c, a.CustomerID);
			if (m == null) return;
			c.Members.Remove(m);
			a.Game["clanData"] = NoClanData();
			a.Club["clanID"] = 0;
			a.Club["clanName"] = "";
			a.Club["clanBadgeID"] = 0;
			a.Club["clanRoleID"] = 0;
			a.Club["clanLeaveDate"] = Now();
			if (c.Members.Count == 0) {
				clanTable.Remove(c.ID);
				return;
			}
			if (m.Role == RoleLeader && !c.Members.Any(x => x.Role == RoleLeader)) {
				ClanMember next = c.Members.OrderByDescending(x => x.Role).ThenBy(x => x.Joined).First();
				next.Role = RoleLeader;
			}
		}

		JObject AddClanMessage(ClanState c, Account from, int type, string text)
		{
			var msg = new JObject {
				["message"] = text,
				["customerID"] = from.CustomerID,
				["clubName"] = StrOf(from.Club, "clubName"),
				["clubID"] = IntOf(from.Club, "clubID"),
				["date"] = Now(),
				["type"] = type,
				["messageDataID"] = 0,
				["clanMessageID"] = nextClanMessageID++,
				["betAmount"] = 0,
				["gamePoints"] = IntOf(from.Club, "gamePoints"),
			};
			c.Messages.Add(msg);
			return msg;
		}

		/// <summary>
		/// The reply shape of a pushed clan message: GameData with clanData.clanMessages holding the new ones. Sent to
		/// a member (to), it carries first the clan's messages that member has not had yet, as the live channel
		/// would have pushed them.
		/// </summary>
		JObject ClanMessagesReply(ClanState c, Account to, params JObject[] messages)
		{
			var all = new List<JObject>(messages);
			if (to != null) {
				int seen;
				clanMessagesSeen.TryGetValue(to.CustomerID, out seen);
				all.InsertRange(0, c.Messages.Where(m => IntOf(m, "clanMessageID") > seen && !messages.Contains(m)));
				clanMessagesSeen[to.CustomerID] = nextClanMessageID - 1;
			}
			return new JObject {
				["success"] = 1,
				["clanData"] = new JObject { ["clanID"] = c.ID, ["clanMessages"] = new JArray(all.Select(m => m.DeepClone())) },
			};
		}

		void JoinClan(Account a, ClanState c, int role)
		{
			ClanState old = ClanOf(a);
			if (old == c) return;
			if (old != null) {
				RemoveFromClan(a, old);
				if (clanTable.ContainsKey(old.ID)) {
					AddClanMessage(old, a, MsgLeave, StrOf(a.Club, "clubName") + " left the club");
					SyncClan(old);
				}
			}
			c.Members.Add(new ClanMember { CustomerID = a.CustomerID, Role = role, Joined = Now() });
		}

		JObject JoinedReply(Account a, ClanState c)
		{
			clanMessagesSeen[a.CustomerID] = nextClanMessageID - 1;
			return new JObject {
				["success"] = 1,
				["clanData"] = ClanDataJson(c, true),
				["clubData"] = a.Club.DeepClone(),
				["clanRoleID"] = MemberOf(c, a.CustomerID).Role,
			};
		}

		/// <summary>Joins an invited or tagged clan if it has room; the reply is the clan as joined.</summary>
		JObject JoinByInvite(Account a, ClanState c)
		{
			if (c == null || c.Members.Count >= ClanMaxMembers) {
				return new JObject { ["success"] = 0, ["clanData"] = (a.Game["clanData"] ?? NoClanData()).DeepClone() };
			}
			JoinClan(a, c, RoleMember);
			RemoveClanInvites(a, c.ID);
			AddClanMessage(c, a, MsgJoin, StrOf(a.Club, "clubName") + " joined the club");
			SyncClan(c);
			return JoinedReply(a, c);
		}

		void RemoveClanInvites(Account a, int clanID)
		{
			RemoveInvites(a, "clanInviteData", "ClanID", clanID);
		}

		static string ClanTagFor(int clanID)
		{
			const string digits = "0123456789ABCDEFGHJKLMNPQRSTUVWXYZ";
			long n = 40000L + clanID * 7919L;
			string tag = "";
			while (n > 0) {
				tag = digits[(int)(n % digits.Length)] + tag;
				n /= digits.Length;
			}
			return "#" + tag;
		}

		/// <summary>The clan's leaderboard as the client caches it: ClanID, LeaderboardData (members by trophies), InfoData.</summary>
		JObject ClanLeaderboardJson(ClanState c)
		{
			var rows = c.Members
				.Select(m => new { m, a = AccountByCustomer(m.CustomerID) })
				.OrderByDescending(x => IntOf(x.a.Club, "gamePoints"))
				.Select(x => new JObject {
					["CustomerID"] = x.m.CustomerID,
					["Name"] = StrOf(x.a.Club, "clubName"),
					["PlatformUsername"] = x.a.PlatformUserName,
					["Level"] = IntOf(x.a.Club, "level"),
					["GamePoints"] = IntOf(x.a.Club, "gamePoints"),
					["DonatedWeekly"] = x.m.DonatedWeekly,
					["RoleID"] = x.m.Role,
					["GoalCount"] = 0,
					["ClanJoinDate"] = DateText(x.m.Joined),
				});
			return new JObject {
				["success"] = 1,
				["ClanID"] = c.ID,
				["LeaderboardData"] = new JArray(rows),
				["InfoData"] = new JObject {
					["ClanName"] = c.Name,
					["ClanDescription"] = c.Description,
					["ClanPoints"] = ClanScore(c),
					["ClanRequiredTrophies"] = c.RequiredTrophies,
					["ClanType"] = c.Type,
					["ClanBadgeID"] = c.BadgeID,
					["ClanHomeKitID"] = c.HomeKitID,
					["NumMembers"] = c.Members.Count,
					["ClanCountryCode"] = c.CountryCode,
					["TotalDonationsWeekly"] = c.Members.Sum(m => m.DonatedWeekly),
					["ClanTag"] = c.Tag,
					["GoalCountTime"] = DateText(c.Created),
					["GoalCountTotal"] = 0,
				},
			};
		}

		// ---- handlers ---------------------------------------------------------------------------

		[Action("createClan")]
		JObject CreateClan(Request r)
		{
			Account a = r.Account;
			string name = r.Str("createClanName");
			var settings = (Seed["settingsData"] ?? a.Game["settingsData"]) as JObject;
			int price = IntOf(settings, "ClanCreatePrice");
			if (name == "") throw new BadRequest("empty club name");
			if (ClanOf(a) != null) throw new BadRequest("already in a club");
			if (IntOf(a.Club, "credits") < price) throw new BadRequest("not enough credits");
			var c = new ClanState {
				ID = nextClanID++,
				Name = name,
				Description = r.Str("clanDescription", ""),
				RequiredTrophies = r.Int("clanTrophies"),
				Type = r.Int("clanType"),
				// The create form's 999 is its "international", the client's country 0 elsewhere.
				CountryCode = r.Int("clanCountryCode", 0) == 999 ? 0 : r.Int("clanCountryCode", 0),
				BadgeID = r.Int("clanBadgeID", 0),
				HomeKitID = r.Int("clanHomeKitID", 0),
				Created = Now(),
			};
			c.Tag = ClanTagFor(c.ID);
			clanTable[c.ID] = c;
			a.Club["credits"] = IntOf(a.Club, "credits") - price;
			JoinClan(a, c, RoleLeader);
			SyncClan(c);
			return JoinedReply(a, c);
		}

		[Action("topClans")]
		JObject TopClans(Request r)
		{
			var best = clanTable.Values.OrderByDescending(ClanScore).ThenBy(c => c.ID).Take(ClanMaxMembers);
			return new JObject { ["success"] = 1, ["bestSuitedClans"] = new JArray(best.Select(c => ClanDataJson(c, false))) };
		}

		[Action("clanleaderboarddata")]
		JObject ClanLeaderboardData(Request r)
		{
			ClanState c;
			if (!clanTable.TryGetValue(r.Int("clanId"), out c)) throw new BadRequest("unknown club " + r.Str("clanId"));
			return ClanLeaderboardJson(c);
		}

		[Action("sendClanMessage")]
		JObject SendClanMessage(Request r)
		{
			ClanState c = PostersClan(r);
			JObject msg = AddClanMessage(c, r.Account, MsgGeneral, r.Str("clanMessage"));
			msg["clubName"] = r.Str("messageClubName", StrOf(r.Account.Club, "clubName"));
			SyncClan(c);
			return ClanMessagesReply(c, r.Account, msg);
		}

		[Action("sendPlayerRequestMessage")]
		JObject SendPlayerRequestMessage(Request r)
		{
			Account a = r.Account;
			ClanState c = PostersClan(r);
			int pid = r.Int("pid");
			JObject player = PlayerIn(a, pid);
			if (player == null) throw new BadRequest("player " + pid + " is not in the squad");
			if (IntOf(a.Club, "playerRequestTime") + PlayerRequestWait > Now()) {
				return new JObject { ["success"] = 0, ["MessageData"] = ClanMessagesReply(c, a), ["SlotData"] = SlotDataOf(a) };
			}
			int arena = ArenaOf(a);
			int target = ConfigRow(CardType(player) == 0 ? RowRequestStandard : RowRequestSuperb, arena);
			JObject msg = AddClanMessage(c, a, MsgDonation, "");
			msg["clubName"] = r.Str("clubName", StrOf(a.Club, "clubName"));
			var requested = (JObject)player.DeepClone();
			requested["donateProgress"] = 0;
			requested["donateTarget"] = target;
			requested["donatePlayerRequestID"] = (int)msg["clanMessageID"];
			msg["requestedPlayer"] = requested;
			msg["messageDataID"] = pid;
			a.Club["playerRequestTime"] = Now();
			SyncClan(c);
			return new JObject { ["success"] = 1, ["MessageData"] = ClanMessagesReply(c, r.Account, msg), ["SlotData"] = SlotDataOf(a) };
		}

		static JObject SlotDataOf(Account a)
		{
			var slot = new JObject { ["success"] = 1 };
			foreach (string key in new[] { "playerRequestTime", "freePackDate", "goalPackLevel", "goalPackDate" }) slot[key] = IntOf(a.Club, key);
			for (int i = 1; i <= 4; i++) {
				foreach (string part in new[] { "Date", "Level", "Arena" }) slot["slot" + i + "Pack" + part] = IntOf(a.Club, "slot" + i + "Pack" + part);
			}
			return slot;
		}

		[Action("sendPlayerDonation")]
		JObject SendPlayerDonation(Request r)
		{
			Account donor = r.Account;
			ClanState c = PostersClan(r);
			int pid = r.Int("pid");
			int messageID = r.Int("mdID");
			int xpAsked = r.Int("xp");
			int requesterID = r.Int("viewingCustomerID");

			int today = Now() / 86400;
			int day;
			if (!donationDayTable.TryGetValue(donor.CustomerID, out day) || day != today) {
				donationDayTable[donor.CustomerID] = today;
				donor.Club["donatedDaily"] = 0;
			}

			JObject msg = c.Messages.FirstOrDefault(m => IntOf(m, "clanMessageID") == messageID && IntOf(m, "type") == MsgDonation);
			var requested = msg == null ? null : msg["requestedPlayer"] as JObject;
			Account requester = AccountByCustomer(requesterID);
			JObject given = PlayerIn(donor, pid);
			JObject received = requester == null ? null : PlayerIn(requester, pid);
			JObject donationData = donor.Game["donationData"] as JObject;
			if (donationData == null) {
				donationData = new JObject { ["clanMessageID"] = new JArray(), ["xPSent"] = new JArray(), ["playerRequestID"] = new JArray() };
				donor.Game["donationData"] = donationData;
			}
			var sentIDs = (JArray)donationData["clanMessageID"];
			var sentXP = (JArray)donationData["xPSent"];
			int sentAt = sentIDs.Select(t => (int)t).ToList().IndexOf(messageID);
			int sentBefore = sentAt < 0 ? 0 : (int)sentXP[sentAt];

			string refusal = null;
			int donated = 0;
			if (requested == null || received == null || IntOf(msg, "customerID") != requesterID || IntOf(requested, "playerDataID") != pid) {
				refusal = "This request is no longer there.";
			} else if (requesterID == donor.CustomerID) {
				refusal = "You cannot donate to your own request.";
			} else if (given == null) {
				refusal = "You do not have this player.";
			} else {
				int arena = ArenaOf(donor);
				int cardType = CardType(requested);
				int dailyMax = ConfigRow(RowDonateDaily, arena);
				int perRequestMax = ConfigRow(cardType == 0 ? RowDonateStandard : RowDonateHigher, arena);
				// One 25 XP step at a time, as the client counts them, with its rewards per step.
				for (int step = 0; step < xpAsked / 25; step++) {
					if (IntOf(donor.Club, "donatedDaily") >= dailyMax) { refusal = "You have donated your daily limit."; break; }
					if (sentBefore + donated + 25 > perRequestMax) { refusal = "You have donated the most this request takes from you."; break; }
					if (IntOf(given, "levelProgress") < 25) { refusal = "Your player has no XP to donate."; break; }
					if (IntOf(requested, "donateProgress") >= IntOf(requested, "donateTarget")) { refusal = "This request is already complete."; break; }
					int counted = cardType == 0 ? 25 : 250;
					given["levelProgress"] = IntOf(given, "levelProgress") - 25;
					received["levelProgress"] = IntOf(received, "levelProgress") + 25;
					requested["donateProgress"] = IntOf(requested, "donateProgress") + 25;
					donor.Club["cash"] = IntOf(donor.Club, "cash") + (cardType == 0 ? 5 : 50);
					AddManagerPoints(donor, cardType == 0 ? 1 : 10);
					donor.Club["donatedDaily"] = IntOf(donor.Club, "donatedDaily") + counted;
					donor.Club["donatedTotal"] = IntOf(donor.Club, "donatedTotal") + counted;
					MemberOf(c, donor.CustomerID).DonatedWeekly += 25;
					donated += 25;
				}
			}
			if (donated > 0) {
				if (sentAt < 0) {
					sentIDs.Add(messageID);
					sentXP.Add(donated);
					((JArray)donationData["playerRequestID"]).Add(pid);
				} else {
					sentXP[sentAt] = sentBefore + donated;
				}
			}
			bool complete = requested != null && IntOf(requested, "donateProgress") >= IntOf(requested, "donateTarget");
			if (complete) c.Messages.Remove(msg);
			SyncClan(c);

			return new JObject {
				["success"] = donated > 0 ? 1 : 0,
				["removeMessage"] = complete ? 1 : 0,
				["message"] = donated > 0 ? "" : refusal,
				["clanMessageID"] = messageID,
				["customerID"] = requesterID,
				["PlayerDataID"] = pid,
				["XPReceived"] = donated,
				["donationData"] = donationData.DeepClone(),
				["clubData"] = donor.Club.DeepClone(),
				["clanData"] = donor.Game["clanData"].DeepClone(),
				["playerData"] = (donor.Game["playerData"] ?? new JArray()).DeepClone(),
				["playerDataIDs"] = (donor.Game["playerDataIDs"] ?? new JArray()).DeepClone(),
			};
		}

		ClanMember TargetMember(Request r, ClanState c, string field)
		{
			ClanMember target = MemberOf(c, r.Int(field));
			ClanMember self = MemberOf(c, r.Account.CustomerID);
			// Only a member below the sender's role can be changed (ModalController.8).
			if (target == null || target == self || target.Role >= self.Role) throw new BadRequest("cannot change member " + r.Str(field));
			return target;
		}

		[Action("promoteClanMember")]
		JObject PromoteClanMember(Request r)
		{
			ClanState c = PostersClan(r);
			ClanMember target = TargetMember(r, c, "custIdRoles");
			ClanMember self = MemberOf(c, r.Account.CustomerID);
			target.Role++;
			// Promoting to manager hands the manager's place over (the client's confirm message).
			if (target.Role >= RoleLeader) {
				target.Role = RoleLeader;
				self.Role = RoleAssistant;
			}
			JObject msg = AddClanMessage(c, r.Account, MsgPromote,
				r.Str("clubNamePromoter", StrOf(r.Account.Club, "clubName")) + " promoted " + r.Str("clubName", ""));
			SyncClan(c);
			return ClanMessagesReply(c, r.Account, msg);
		}

		[Action("demoteClanMember")]
		JObject DemoteClanMember(Request r)
		{
			ClanState c = PostersClan(r);
			ClanMember target = TargetMember(r, c, "custIdRoles");
			if (target.Role == RoleMember) throw new BadRequest("member " + target.CustomerID + " has the lowest role");
			target.Role--;
			JObject msg = AddClanMessage(c, r.Account, MsgDemote,
				r.Str("clubNameDemoter", StrOf(r.Account.Club, "clubName")) + " demoted " + r.Str("clubName", ""));
			SyncClan(c);
			return ClanMessagesReply(c, r.Account, msg);
		}

		[Action("kickClanMember")]
		JObject KickClanMember(Request r)
		{
			ClanState c = PostersClan(r);
			ClanMember target = TargetMember(r, c, "kickedCustId");
			RemoveFromClan(AccountByCustomer(target.CustomerID), c);
			JObject msg = AddClanMessage(c, r.Account, MsgKick,
				r.Str("clubNameKicker", StrOf(r.Account.Club, "clubName")) + " removed " + r.Str("clubName", ""));
			SyncClan(c);
			// The kick push also refreshes the cached club leaderboard, so it carries that too.
			JObject reply = ClanLeaderboardJson(c);
			reply.Merge(ClanMessagesReply(c, r.Account, msg));
			reply["custID"] = target.CustomerID;
			return reply;
		}

		[Action("createFriendlyMessage")]
		JObject CreateFriendlyMessage(Request r)
		{
			ClanState c = PostersClan(r);
			JObject msg = AddClanMessage(c, r.Account, MsgFriendlyRequested, r.Str("clanMessage"));
			msg["clubName"] = r.Str("messageClubName", StrOf(r.Account.Club, "clubName"));
			msg["roomID"] = r.Str("roomID");
			msg["betAmount"] = r.Int("betAmount", 0);
			SyncClan(c);
			return ClanMessagesReply(c, r.Account, msg);
		}

		[Action("deleteFriendlyMessages")]
		JObject DeleteFriendlyMessages(Request r)
		{
			ClanState c = PostersClan(r);
			int clubID = r.Int("clubID");
			List<JObject> gone = c.Messages.Where(m => IntOf(m, "type") == MsgFriendlyRequested && IntOf(m, "clubID") == clubID).ToList();
			foreach (JObject m in gone) c.Messages.Remove(m);
			SyncClan(c);
			JObject reply = ClanMessagesReply(c, null, gone.ToArray());
			reply["customerID"] = gone.Count > 0 ? IntOf(gone[0], "customerID") : 0;
			return reply;
		}

		[Action("clanInvite")]
		JObject ClanInvite(Request r)
		{
			ClanState c = PostersClan(r);
			Account invited = AccountByCustomer(r.Int("invitedCustomerID"));
			if (invited == null || ClanOf(invited) == c) return new JObject { ["success"] = 0 };
			return DeliverInvite(invited, "clanInviteData", "ClanID", new JObject {
				["ClanID"] = c.ID,
				["SenderClubName"] = r.Str("senderClubName", StrOf(r.Account.Club, "clubName")),
				["ClanName"] = c.Name,
				["Date"] = Now(),
			});
		}

		[Action("acceptClanInvite")]
		JObject AcceptClanInvite(Request r)
		{
			int clanID = r.Int("clanId");
			ClanState c;
			bool invited = ArrayIn(r.Account.Game, "clanInviteData").Any(i => IntOf(i, "ClanID") == clanID);
			clanTable.TryGetValue(clanID, out c);
			if (!invited) c = null;
			return JoinByInvite(r.Account, c);
		}

		[Action("acceptClanTagInvite")]
		JObject AcceptClanTagInvite(Request r)
		{
			string tag = r.Str("clanTag").Trim();
			if (!tag.StartsWith("#")) tag = "#" + tag;
			ClanState c = clanTable.Values.FirstOrDefault(x => string.Equals(x.Tag, tag, StringComparison.OrdinalIgnoreCase));
			return JoinByInvite(r.Account, c);
		}

		/// <summary>Joining a clan from its page: open (type 0), with room and enough trophies (Clan.CheckClanConditionsMet).</summary>
		[Action("joinClan")]
		JObject JoinClanAction(Request r)
		{
			ClanState c;
			clanTable.TryGetValue(r.Int("clanId"), out c);
			if (c != null && (c.Type != 0 || IntOf(r.Account.Club, "gamePoints") < c.RequiredTrophies)) c = null;
			return JoinByInvite(r.Account, c);
		}

		[Action("leaveClan")]
		JObject LeaveClan(Request r)
		{
			ClanState c = PostersClan(r);
			RemoveFromClan(r.Account, c);
			if (clanTable.ContainsKey(c.ID)) {
				AddClanMessage(c, r.Account, MsgLeave, r.Str("clubName", StrOf(r.Account.Club, "clubName")) + " left the club");
				SyncClan(c);
			}
			return new JObject { ["success"] = 1, ["clanData"] = r.Account.Game["clanData"].DeepClone(), ["clubData"] = r.Account.Club.DeepClone() };
		}

		/// <summary>The settings modal (manager and assistant only) changes type, trophies, country, badge, kit, description.</summary>
		[Action("changeClanSettings")]
		JObject ChangeClanSettings(Request r)
		{
			ClanState c = PostersClan(r);
			if (MemberOf(c, r.Account.CustomerID).Role < RoleAssistant) throw new BadRequest("only the manager and assistant change the settings");
			c.Type = r.Int("clanType");
			c.RequiredTrophies = r.Int("clanTrophies");
			c.CountryCode = r.Int("clanCountryCode");
			c.BadgeID = r.Int("clanBadgeID");
			c.HomeKitID = r.Int("clanHomeKitID");
			c.Description = r.Str("clanDescription");
			SyncClan(c);
			return new JObject { ["success"] = 1, ["clanData"] = ClanDataJson(c, false) };
		}

		static JObject ClanSearchRow(ClanState c, int points)
		{
			return new JObject {
				["ClanID"] = c.ID, ["ClanName"] = c.Name, ["NumMembers"] = c.Members.Count,
				["ClanPoints"] = points, ["ClanBadgeID"] = c.BadgeID, ["ClanType"] = c.Type,
			};
		}

		JObject ClanSearchReply(Func<ClanState, int, bool> match)
		{
			var rows = clanTable.Values.Select(c => new { c, points = ClanScore(c) }).Where(x => match(x.c, x.points))
				.OrderByDescending(x => x.points).ThenBy(x => x.c.ID).Take(ClanMaxMembers).Select(x => ClanSearchRow(x.c, x.points));
			return new JObject { ["success"] = 1, ["searchData"] = new JArray(rows) };
		}

		static bool NameHas(string name, string text)
		{
			return name.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
		}

		[Action("searchClan")]
		JObject SearchClan(Request r)
		{
			string text = r.Str("clanName");
			return ClanSearchReply((c, points) => NameHas(c.Name, text) || string.Equals(c.Tag, text.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>Name (may be empty), least clan trophies, member range and country (0: any).</summary>
		[Action("advancedSearchClan")]
		JObject AdvancedSearchClan(Request r)
		{
			string text = r.Str("clanName", "");
			int minPoints = r.Int("minClanTrophies", 0), minMembers = r.Int("minMembers", 0), maxMembers = r.Int("maxMembers", ClanMaxMembers);
			int country = r.Int("clanCountryCode", 0);
			return ClanSearchReply((c, points) => NameHas(c.Name, text) && points >= minPoints
				&& c.Members.Count >= minMembers && c.Members.Count <= maxMembers && (country == 0 || c.CountryCode == country));
		}

		/// <summary>Players found by club or user name, in the shape Clan.SearchForFriendsCallBack reads.</summary>
		[Action("searchFriends")]
		JObject SearchFriends(Request r)
		{
			string text = r.Str("searchText");
			var found = accounts.Values.Where(a => a != r.Account && text.Trim() != ""
					&& (NameHas(StrOf(a.Club, "clubName"), text) || NameHas(a.PlatformUserName ?? "", text)))
				.OrderByDescending(a => IntOf(a.Club, "gamePoints")).ThenBy(a => a.CustomerID).Take(ClanMaxMembers);
			return new JObject { ["success"] = 1, ["searchData"] = new JArray(found.Select(FriendJson)) };
		}

		/// <summary>A fixture of the club's own (gameData.fixtureData) shared as a clan message.</summary>
		[Action("shareFixture")]
		JObject ShareFixture(Request r)
		{
			ClanState c = PostersClan(r);
			string id = r.Str("fixtureID");
			var fixtures = r.Account.Game["fixtureData"] as JArray ?? new JArray();
			JToken f = fixtures.FirstOrDefault(x => StrOf(x, "FixtureID") == id);
			if (f == null) return new JObject { ["success"] = 0 };
			JObject msg = AddClanMessage(c, r.Account, MsgSharedMatch, "");
			msg["clubName"] = r.Str("clubName", StrOf(r.Account.Club, "clubName"));
			msg["fixtureID"] = id;
			msg["homeClubName"] = StrOf(f, "HomeManagerName");
			msg["awayClubName"] = StrOf(f, "AwayManagerName");
			msg["homeScore"] = StrOf(f, "HomeScore");
			msg["awayScore"] = StrOf(f, "AwayScore");
			msg["homeClanName"] = StrOf(f, "HomeClanName");
			msg["awayClanName"] = StrOf(f, "AwayClanName");
			msg["homeBadgeID"] = IntOf(f, "HomeBadgeID");
			msg["awayBadgeID"] = IntOf(f, "AwayBadgeID");
			msg["homeKitID"] = IntOf(f, "HomeKitID");
			msg["awayKitID"] = IntOf(f, "AwayKitID");
			msg["roomID"] = StrOf(f, "RoomID");
			msg["fixtureDate"] = DateText(IntOf(f, "FixtureTime"));
			SyncClan(c);
			return ClanMessagesReply(c, r.Account, msg);
		}

		[Action("rejectClanInvite")]
		JObject RejectClanInvite(Request r)
		{
			RemoveClanInvites(r.Account, r.Int("clanId"));
			return new JObject { ["success"] = 1, ["clanInviteData"] = r.Account.Game["clanInviteData"].DeepClone() };
		}
	}
}
