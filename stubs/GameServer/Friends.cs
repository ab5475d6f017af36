// Stand-in for the game's server: friends, invites, direct friendlies, device link codes and the
// Facebook postactions. Nobody is signed in to Facebook here, so those answer from the state kept
// (the in-game friends, the invites recorded). Friend lists and invites are written into each
// account's GameData copy (friendsList, friendInviteData, activeDirectFriendlyRequest).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// The client shows a link code for 90 seconds (CodeModal).
		const int LinkCodeSeconds = 90;

		readonly Dictionary<int, HashSet<int>> friendTable = new Dictionary<int, HashSet<int>>();
		readonly Dictionary<string, int> shareCodeTable = new Dictionary<string, int>();
		readonly Dictionary<string, (int customerID, int time)> linkCodeTable = new Dictionary<string, (int, int)>();
		readonly Dictionary<int, string> facebookEmailTable = new Dictionary<int, string>();
		readonly List<(string requestID, string[] to, int inviter)> facebookInviteTable = new List<(string, string[], int)>();

		HashSet<int> FriendsOf(Account a)
		{
			HashSet<int> set;
			if (!friendTable.TryGetValue(a.CustomerID, out set)) {
				set = new HashSet<int>();
				friendTable[a.CustomerID] = set;
			}
			return set;
		}

		/// <summary>One friend in the shape of the client's FriendData (and of Clan.FriendAcceptDataHandler).</summary>
		JObject FriendJson(Account f)
		{
			ClanState c = ClanOf(f);
			return new JObject {
				["ClanName"] = c == null ? null : c.Name,
				["CustomerID"] = f.CustomerID,
				["ClanBadgeID"] = c == null ? 0 : c.BadgeID,
				["FacebookID"] = "",
				["Name"] = StrOf(f.Club, "clubName"),
				["PlatformUsername"] = f.PlatformUserName,
				["Level"] = IntOf(f.Club, "level"),
				["GamePoints"] = IntOf(f.Club, "gamePoints"),
			};
		}

		/// <summary>The account's friends, highest trophies first (the client ranks by list order).</summary>
		JArray FriendsListJson(Account a)
		{
			var list = FriendsOf(a).Select(AccountByCustomer).Where(f => f != null)
				.OrderByDescending(f => IntOf(f.Club, "gamePoints")).ThenBy(f => f.CustomerID);
			var arr = new JArray(list.Select(FriendJson));
			a.Game["friendsList"] = arr.DeepClone();
			return arr;
		}

		void MakeFriends(Account a, Account b)
		{
			FriendsOf(a).Add(b.CustomerID);
			FriendsOf(b).Add(a.CustomerID);
			RemoveFriendInvites(a, b.CustomerID);
			RemoveFriendInvites(b, a.CustomerID);
			FriendsListJson(a);
			FriendsListJson(b);
		}

		static void RemoveFriendInvites(Account a, int senderID)
		{
			RemoveInvites(a, "friendInviteData", "SenderCustomerID", senderID);
		}

		static void RemoveInvites(Account a, string list, string key, int value)
		{
			JArray invites = ArrayIn(a.Game, list);
			foreach (JToken i in invites.Where(i => IntOf(i, key) == value).ToList()) i.Remove();
		}

		/// <summary>
		/// Stores an invite (clan or friend) on the invited account in place of an earlier one with
		/// the same key; the reply is the invite with success 1.
		/// </summary>
		static JObject DeliverInvite(Account invited, string list, string key, JObject invite)
		{
			RemoveInvites(invited, list, key, (int)invite[key]);
			ArrayIn(invited.Game, list).Add(invite);
			JObject reply = (JObject)invite.DeepClone();
			reply["success"] = 1;
			return reply;
		}

		Account PostedCustomer(Request r, string field)
		{
			Account other = AccountByCustomer(r.Int(field));
			if (other == null || other == r.Account) throw new BadRequest("unknown customer " + r.Str(field));
			return other;
		}

		// ---- friends --------------------------------------------------------------------------

		[Action("friendRequest")]
		JObject FriendRequest(Request r)
		{
			Account invited = PostedCustomer(r, "invitedCustomerID");
			if (FriendsOf(r.Account).Contains(invited.CustomerID)) return new JObject { ["success"] = 0 };
			return DeliverInvite(invited, "friendInviteData", "SenderCustomerID", new JObject {
				["ReceiverCustomerID"] = invited.CustomerID,
				["SenderCustomerID"] = r.Account.CustomerID,
				["SenderClubName"] = StrOf(r.Account.Club, "clubName"),
				["Date"] = Now(),
			});
		}

		[Action("acceptFriendRequest")]
		JObject AcceptFriendRequest(Request r)
		{
			Account sender = PostedCustomer(r, "invitedCustomerID");
			bool asked = ArrayIn(r.Account.Game, "friendInviteData").Any(i => IntOf(i, "SenderCustomerID") == sender.CustomerID);
			if (!asked) return new JObject { ["success"] = 0 };
			MakeFriends(r.Account, sender);
			JObject reply = FriendJson(sender);
			reply["success"] = 1;
			return reply;
		}

		[Action("rejectFriendRequest")]
		JObject RejectFriendRequest(Request r)
		{
			Account sender = PostedCustomer(r, "invitedCustomerID");
			RemoveFriendInvites(r.Account, sender.CustomerID);
			return new JObject { ["success"] = 1, ["friendInviteData"] = r.Account.Game["friendInviteData"].DeepClone() };
		}

		[Action("friendRemoval")]
		JObject FriendRemoval(Request r)
		{
			Account other = PostedCustomer(r, "invitedCustomerID");
			FriendsOf(r.Account).Remove(other.CustomerID);
			FriendsOf(other).Remove(r.Account.CustomerID);
			FriendsListJson(other);
			return new JObject { ["success"] = 1, ["friendsList"] = FriendsListJson(r.Account) };
		}

		[Action("getFriendList")]
		JObject GetFriendList(Request r)
		{
			return new JObject { ["success"] = 1, ["friendsList"] = FriendsListJson(r.Account) };
		}

		[Action("getFriendShareCode")]
		JObject GetFriendShareCode(Request r)
		{
			string code = shareCodeTable.FirstOrDefault(p => p.Value == r.Account.CustomerID).Key;
			if (code == null) {
				code = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
				shareCodeTable[code] = r.Account.CustomerID;
			}
			return new JObject { ["success"] = 1, ["code"] = code };
		}

		[Action("acceptFriendLinkInvite")]
		JObject AcceptFriendLinkInvite(Request r)
		{
			// The link carries the code with any '#' taken out (ShareController).
			string code = r.Str("inviteCode").Replace("#", "").Trim().ToUpperInvariant();
			int owner;
			if (!shareCodeTable.TryGetValue(code, out owner)) throw new BadRequest("unknown invite code");
			Account inviter = AccountByCustomer(owner);
			if (inviter != r.Account) MakeFriends(r.Account, inviter);
			// Read by the same callback as the Facebook leaderboard: GameData with friendsList.
			return new JObject { ["success"] = inviter != r.Account ? 1 : 0, ["friendsList"] = FriendsListJson(r.Account) };
		}

		// ---- Facebook (nobody is signed in: answers from the state kept) -----------------------

		[Action("facebookleaderboard")]
		JObject FacebookLeaderboard(Request r)
		{
			r.Str("facebookuserid");
			return new JObject { ["success"] = 1, ["friendsList"] = FriendsListJson(r.Account) };
		}

		[Action("facebookinvite")]
		JObject FacebookInvite(Request r)
		{
			string[] to = r.Str("requestto").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			facebookInviteTable.Add((r.Str("requestid"), to, r.Account.CustomerID));
			return new JObject { ["success"] = 1 };
		}

		[Action("rewardFacebookInviters")]
		JObject RewardFacebookInviters(Request r)
		{
			// Every invite sent to this Facebook id counts once for its inviter (their accepted invites).
			string fbID = r.Str("facebookuserid");
			var accepted = facebookInviteTable.Where(i => i.to.Contains(fbID)).ToList();
			foreach (var invite in accepted) {
				facebookInviteTable.Remove(invite);
				Account inviter = AccountByCustomer(invite.inviter);
				if (inviter == null) continue;
				var incentive = inviter.Game["facebookIncentiveData"] as JObject;
				if (incentive == null) inviter.Game["facebookIncentiveData"] = incentive = new JObject();
				var invites = incentive["acceptedInvites"] as JObject;
				if (invites == null) incentive["acceptedInvites"] = invites = new JObject();
				ArrayIn(invites, "requestID").Add(invite.requestID);
				ArrayIn(invites, "facebookID").Add(fbID);
			}
			return new JObject { ["success"] = accepted.Count > 0 ? 1 : 0 };
		}

		[Action("facebookemail")]
		JObject FacebookEmail(Request r)
		{
			r.Str("facebookuserid");
			facebookEmailTable[r.Account.CustomerID] = r.Str("facebookemail");
			return new JObject { ["success"] = 1 };
		}

		// ---- direct friendlies ----------------------------------------------------------------

		static JObject NoDirectFriendly()
		{
			return new JObject { ["customerID"] = 0, ["clubID"] = 0, ["gamePoints"] = 0, ["clubName"] = "", ["betAmount"] = 0, ["roomID"] = "" };
		}

		[Action("directFriendly")]
		JObject DirectFriendly(Request r)
		{
			Account requested = PostedCustomer(r, "requestedCid");
			// Stored on the requested club as its GameData.activeDirectFriendlyRequest.
			var request = new JObject {
				["customerID"] = r.Account.CustomerID,
				["clubID"] = IntOf(r.Account.Club, "clubID"),
				["gamePoints"] = IntOf(r.Account.Club, "gamePoints"),
				["clubName"] = StrOf(r.Account.Club, "clubName"),
				["betAmount"] = r.Int("betAmount"),
				["roomID"] = r.Str("roomID"),
			};
			requested.Game["activeDirectFriendlyRequest"] = request;
			JObject reply = (JObject)request.DeepClone();
			reply["success"] = 1;
			return reply;
		}

		[Action("rejectDirectFriendly")]
		JObject RejectDirectFriendly(Request r)
		{
			int requesterCid = r.Int("requesterCid");
			bool had = IntOf(r.Account.Game["activeDirectFriendlyRequest"], "customerID") == requesterCid;
			if (had) r.Account.Game["activeDirectFriendlyRequest"] = NoDirectFriendly();
			return new JObject { ["success"] = had ? 1 : 0, ["requestedCid"] = r.Account.CustomerID, ["requesterCid"] = requesterCid };
		}

		[Action("cancelDirectFriendly")]
		JObject CancelDirectFriendly(Request r)
		{
			Account requested = PostedCustomer(r, "requestedCid");
			bool had = IntOf(requested.Game["activeDirectFriendlyRequest"], "customerID") == r.Account.CustomerID;
			if (had) requested.Game["activeDirectFriendlyRequest"] = NoDirectFriendly();
			return new JObject { ["success"] = had ? 1 : 0, ["requesterCid"] = r.Account.CustomerID, ["requestedCid"] = requested.CustomerID };
		}

		// ---- device link codes ----------------------------------------------------------------

		[Action("setlinkcode")]
		JObject SetLinkCode(Request r)
		{
			string code = r.Str("linkcode").Trim();
			if (code == "") throw new BadRequest("empty link code");
			foreach (var old in linkCodeTable.Where(p => p.Value.customerID == r.Account.CustomerID).Select(p => p.Key).ToList()) linkCodeTable.Remove(old);
			linkCodeTable[code] = (r.Account.CustomerID, Now());
			return new JObject { ["success"] = 1 };
		}

		/// <summary>
		/// The device that enters a code another device set signs in to that account: the reply is
		/// the sign-in reply (SessionID, CustomerData) that GameManager.SyncCallbackLinkedAccount reads,
		/// and the device's platform id signs in to it from now on.
		/// </summary>
		[Action("attemptlinkdevice", NoSession = true)]
		JObject AttemptLinkDevice(Request r)
		{
			string code = r.Str("linkcode").Trim();
			(int customerID, int time) entry;
			Account target = null;
			if (linkCodeTable.TryGetValue(code, out entry) && Now() - entry.time <= LinkCodeSeconds) target = AccountByCustomer(entry.customerID);
			if (target == null || target == r.Account) return new JObject { ["success"] = 0 };
			linkCodeTable.Remove(code);
			string platformId = r.Str("platformid", "");
			if (platformId != "") byPlatformId[platformId] = target;
			if (target.SessionID == null) AccountFor(target.PlatformID, target.PlatformUserName, null);
			JObject reply = SignInReply(target);
			reply["success"] = 1;
			return reply;
		}
	}
}
