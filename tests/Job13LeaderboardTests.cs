using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J13: leaderboards, through the game's ModalController (its clan leaderboard) against the server stand-in.
public class Job13LeaderboardTests
{
	[Fact]
	public void TheClanLeaderboardIsFetchedAndCachedWithAMemberRowEach()
	{
		using (var w = new JobWorldB()) {
			var leader = w.Guest("Guest Leader");
			int clanID = (int)w.As(leader, "postaction", "createClan", "createClanName", "Top Table", "clanTrophies", "0", "clanType", "0")["clanData"]["clanID"];
			var member = w.Guest("Guest Member");
			w.As(member, "postaction", "joinClan", "clanId", clanID.ToString());
			// The clan modal (a prefab on the ModalController) with the parts it fills before the data comes.
			JobWorldB.NeedAll("OverlayCanvas/ModalController(Clone)/modalPanel", typeof(Button),
				"OverlayCanvas/ModalController(Clone)/clanModal/TabsPanel/InfoButton/Text", typeof(Text),
				"OverlayCanvas/ModalController(Clone)/clanModal/TabsPanel/PackButton/Text", typeof(Text),
				"OverlayCanvas/ModalController(Clone)/clanModal/BottomPanel",
				"OverlayCanvas/ModalController(Clone)/clanModal/LoadingPanel/Text", typeof(Text));
			GameObject.Find("OverlayCanvas/ModalController(Clone)/clanModal/TabsPanel/InfoButton").AddComponent<Button>();
			GameObject.Find("OverlayCanvas/ModalController(Clone)/clanModal/TabsPanel/PackButton").AddComponent<Button>();
			ModalController modals = ModalController.Instance();

			modals.ShowClanLeaderboardModal(clanID);

			Assert.True(JobWorldB.StepUntil(() => modals.clanLeaderboardData.ContainsKey(clanID)), "leaderboard cached");
			JSONNode board = JSON.Parse(modals.clanLeaderboardData[clanID]);
			var rows = board["LeaderboardData"].AsArray.Select(r => (r["CustomerID"].AsInt, r["RoleID"].AsInt)).ToList();
			Assert.Equal(new[] { ((int)leader["CustomerData"]["CustomerID"], 2), ((int)member["CustomerData"]["CustomerID"], 0) }.OrderBy(r => r.Item1), rows.OrderBy(r => r.Item1));
			Assert.Equal("Top Table", (string)board["InfoData"]["ClanName"]);

		}
	}
}
