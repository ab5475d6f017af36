using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J11: clans from the club tab, by taps, once a new club has opened its starting pack and skipped its tutorial game
// (Job05NewClub, J5's steps): a clan created with its name and options, a chat message through the
// non-mobile field, a card request; a second club (a guest posted straight to the server) joins by the clan's tag
// and asks for a card, which this club's donate button answers; the clan's leaderboard, the member's profile and
// its promote, demote and remove buttons; then the club leaves, finds a third club's clan by search and joins it.
public class Job11ClanTests
{
	const string Create = "GameCanvas/ScreenScroller/ClubsScreen/Club-NotInClubScreen/Club-CreateClub/";
	const string Bar = "OverlayCanvas/ClubOverlay/Club-MessageBar/";
	const string Content = "GameCanvas/ScreenScroller/ClubsScreen/Club-InClubScreen/ScrollView/Viewport/Content/";
	const string Info = "OverlayCanvas/ClubOverlay/ClubHeading/ClubHeading-Default/Club-InfoButton";
	const string Modal = "OverlayCanvas/ModalPanel(Clone)/";
	const string ProfileButtons = Modal + "PlayerProfileModal(Clone)/BottomPanel/ScrollView/PlayerProfilePanel/";

	[Fact]
	public void AClanIsCreatedUsedAndManagedThenLeftForAnotherFoundBySearch()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			GameData data = world.Gm.gameData;
			Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/CreateClubTab");
			Actions.Type(Create + "Club-NameInput", "Night Owls");
			Actions.Type(Create + "Club-DescriptionInput", "late games");
			Actions.Click(Create + "Club-TrophiesButtonRight");
			Actions.Click(Create + "Club-CreateClubButton");
			Assert.True(Actions.Until(() => world.Gm.gameData.clanData.clanID > 0 && GameObject.Find(Bar + "Club-MessageButton") != null, 10), "clan created");
			data = world.Gm.gameData;
			Assert.Equal(("Night Owls", 250, 2), (data.clanData.clanName, data.clanData.requiredTrophies, data.clubData.clanRoleID));

			// The second club joins by the clan's tag and asks for a card.
			JObject member = Job12Friend.Guest(world.Server, "Guest Member");
			Job12Friend.As(world.Server, member, "postaction", "acceptClanTagInvite", "clanTag", data.clanData.clanTag);
			Job12Friend.As(world.Server, member, "postaction", "sendPlayerRequestMessage", "clanId", data.clanData.clanID.ToString(), "pid", "101");

			Actions.Click(Bar + "Club-MessageButton");
			Actions.Type(Bar + "Club-NonMobileSendMessage/Club-NonMobileMessageInputField", "anyone for a friendly?");
			Actions.Click(Bar + "Club-MessageButton");
			// The reply carries the member's join and request with the chat message; each is drawn.
			Assert.True(Actions.Until(() => data.clanData.clanMessages.Any(m => m.message == "anyone for a friendly?"), 10), "message sent");
			ClanMessages asked = data.clanData.clanMessages.Single(m => m.type == 3);
			Assert.Equal((int)member["CustomerData"]["CustomerID"], asked.customerID);
			Assert.Contains("Message-Text: anyone for a friendly?", Actions.Shown(Content + "Message" + data.clanData.clanMessages.Last().clanMessageID));

			Actions.Click(Bar + "Club-DonateButton");
			Actions.Click("OverlayCanvas/ModalPanel(Clone)/RequestPlayersModal(Clone)/BottomPanel/ScrollView/PlayersPanel/Player102");
			Assert.True(Actions.Until(() => data.clanData.clanMessages.Any(m => m.type == 3 && m.customerID == data.clubData.customerID), 10), "request sent");
			Assert.Equal(102, data.clanData.clanMessages.Last().requestedPlayer.playerDataID);
			Assert.InRange(data.clubData.playerRequestTime, 1, int.MaxValue);

			// The member's request: this club has none of that card's cards to give, and the button says so.
			Actions.Click(Content + "Message" + asked.clanMessageID + "/DonateCardMessage/DonateButton");
			Assert.True(JobWorld.ToastShown(Translation.GetText("requests-no-xp")));
			Assert.Equal(0, world.Count("sendPlayerDonation"));

			// The clan's leaderboard from the heading's info button; the member's row opens the member's profile,
			// where the manager promotes, demotes and at last removes the member.
			int memberID = (int)member["CustomerData"]["CustomerID"];
			Actions.Click(Info);
			Assert.True(Actions.Until(() => Actions.Shown("ModalCanvas/ModalContents").Contains("NameText: Club " + memberID), 10), "leaderboard drawn");
			Profile(world, memberID);
			Actions.Click(ProfileButtons + "PlayerProfile-PromoteBtn");
			Assert.True(Actions.Until(() => data.clanData.clanMessages.Any(m => m.type == 8), 10), "promoted");
			Actions.Click(Info);
			Profile(world, memberID);
			Actions.Click(ProfileButtons + "PlayerProfile-DemoteBtn");
			Assert.True(Actions.Until(() => data.clanData.clanMessages.Any(m => m.type == 9), 10), "demoted");
			Actions.Click(Info);
			Profile(world, memberID);
			Actions.Click(ProfileButtons + "PlayerProfile-DemoteBtn");
			Actions.Click(Modal + "GenericModal/BottomPanel/YesButton");
			Assert.True(Actions.Until(() => data.clanData.clanMessages.Any(m => m.type == 10), 10), "removed");
			Assert.Equal(0, (int)Job12Friend.Guest(world.Server, "Guest Member")["gameData"]["clubData"]["clanID"]);

			// Another clan, found from the club's search tab: its manager's profile takes an invite to this clan.
			JObject rival = Job12Friend.Guest(world.Server, "Guest Rival");
			int rivalClan = (int)Job12Friend.As(world.Server, rival, "postaction", "createClan", "createClanName", "Early Birds", "clanTrophies", "0", "clanType", "0")["clanData"]["clanID"];
			string row = "Clan/searchPanel/SearchListContainer/SearchListScrollView/SearchListPanel/SearchListRow" + rivalClan;
			Actions.Click("OverlayCanvas/ClubOverlay/Club-SubTabs/ClanTabs/SearchClubTab");
			Actions.Type("Clan/searchPanel/InputField", "early");
			Actions.Click("Clan/searchPanel/SearchButton");
			Assert.True(Actions.Until(() => Actions.Shown(row).Contains("NameText: Early Birds"), 10), "clan found");
			Actions.Click(row);
			Assert.True(Actions.Until(() => GameObject.Find(Modal + "LeaderboardClanModal/BottomPanel/PlayersScrollView/ModalHitboxes/HitboxRow1") != null, 10), "its leaderboard");
			Actions.Click(Modal + "LeaderboardClanModal/BottomPanel/PlayersScrollView/ModalHitboxes/HitboxRow1");
			Assert.True(world.Replied("viewProfile", 4));
			Actions.Click(ProfileButtons + "PlayerProfile-InviteBtn");
			Assert.True(world.Replied("clanInvite"));
			JToken invite = Job12Friend.Guest(world.Server, "Guest Rival")["gameData"]["clanInviteData"][0];
			Assert.Equal((data.clanData.clanID, "Night Owls"), ((int)invite["ClanID"], (string)invite["ClanName"]));
			// The profile and the leaderboard under it close on the backdrop.
			Actions.Click(Modal.TrimEnd('/'));
			Actions.Click(Modal.TrimEnd('/'));
			Actions.Click("OverlayCanvas/ClubOverlay/TabsPanel/ClubButton");
			Actions.Wait(0.2f);

			// The club leaves its clan from its leaderboard, finds the other on the search tab and joins it.
			Actions.Click(Info);
			Actions.Until(() => GameObject.Find(Modal + "LeaderboardClanModal/BottomPanel/Clan-JoinLeaveClanBar/Clan-LeaveClanButton") != null, 10);
			Actions.Click(Modal + "LeaderboardClanModal/BottomPanel/Clan-JoinLeaveClanBar/Clan-LeaveClanButton");
			Assert.True(Actions.Until(() => world.Gm.gameData.clanData.clanID == 0 && GameObject.Find("GameCanvas/ScreenScroller/ClubsScreen/Club-NotInClubScreen") != null, 10), "left");
			Actions.Wait(0.5f);
			// The create page, drawn again on leaving: one tap steps the clan type once.
			Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/CreateClubTab");
			Actions.Click(Create + "Club-TypeButtonRight");
			Assert.Equal("Text: " + Translation.GetText("invite-only"), Actions.Shown(Create + "Club-TypeSelected").Single());
			Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/SearchClubTab");
			Actions.Type("Clan/searchPanel/InputField", "early");
			Actions.Click("Clan/searchPanel/SearchButton");
			Assert.True(Actions.Until(() => Actions.Shown(row).Contains("NameText: Early Birds"), 10), "clan found again");
			Actions.Click(row);
			Assert.True(Actions.Until(() => GameObject.Find(Modal + "LeaderboardClanModal/BottomPanel/Clan-JoinLeaveClanBar/Clan-JoinButton") != null, 10), "clan shown");
			// A look at the clan's pack tab first: the join button, drawn again, still joins once.
			Actions.Click(Modal + "LeaderboardClanModal/TabsPanel/PackButton");
			Actions.Click(Modal + "LeaderboardClanModal/TabsPanel/InfoButton");
			Actions.Click(Modal + "LeaderboardClanModal/BottomPanel/Clan-JoinLeaveClanBar/Clan-JoinButton");
			Assert.True(Actions.Until(() => world.Gm.gameData.clanData.clanID == rivalClan && Actions.Shown("OverlayCanvas/ClubOverlay/ClubHeading").Contains("Club-NameText: Early Birds"), 10), "joined");
			Assert.Equal(1, world.Count("joinClan"));
		}
	}

	// A member's card request answered with donations up to the code's per-request limit. The club buys cash
	// bundles and 24 cards of the transfer list's first player (one of every new club's own), creates a clan and
	// asks for that player; a giver (a third club that found it on its own list) answers with 50 XP, and the 25th
	// card's reply brings the club's 75 XP. The member asks for that player: two donate taps give him 25 XP each
	// for the code's reward, and the third is refused with the code's message, as 50 is the most one request takes.
	[Fact]
	public void AMembersRequestIsAnsweredWithDonationsUpToTheLimit()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			Actions.Click("OverlayCanvas/TopBar2(Clone)/TopBarLayer1/TopBarCoinImage");
			// The first bundle four times (60 credits for 100 cash each), which leaves the 250 credits a clan costs.
			for (int n = 1; n <= 4; n++) {
				Actions.Click("Shop-CashSlot1");
				Assert.True(Actions.Until(() => world.Gm.gameData.clubData.cash == 100 + 100 * n, 5), "cash bought " + n);
			}
			int pid = world.Gm.gameData.transferData[0].playerDataID;
			Actions.Click("Shop-PlayerCard1/PlayerCard");
			for (int n = 1; n <= 24; n++) BuyCard(world);
			Actions.Click("PlayerCardShopModal/TopPanel/ModalTopPanel/CloseButton");

			Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/CreateClubTab");
			Actions.Type(Create + "Club-NameInput", "Night Owls");
			Actions.Click(Create + "Club-CreateClubButton");
			Assert.True(Actions.Until(() => world.Gm.gameData.clanData.clanID > 0 && GameObject.Find(Bar + "Club-MessageButton") != null, 10), "clan created");
			GameData data = world.Gm.gameData;
			string clan = data.clanData.clanID.ToString();
			Actions.Click(Bar + "Club-DonateButton");
			Actions.Click("OverlayCanvas/ModalPanel(Clone)/RequestPlayersModal(Clone)/BottomPanel/ScrollView/PlayersPanel/Player" + pid);
			Assert.True(Actions.Until(() => data.clanData.clanMessages.Any(m => m.type == 3 && m.customerID == data.clubData.customerID), 10), "request sent");
			int own = data.clanData.clanMessages.Last().clanMessageID;

			// The giver: the first new club whose own transfer list offers that player buys 50 of its cards.
			JObject giver = null;
			for (int n = 1; giver == null; n++) {
				Assert.True(n <= 100, "a club whose list offers the player");
				JObject guest = Job12Friend.Guest(world.Server, "Guest Giver " + n);
				if (Job12Friend.As(world.Server, guest, "postaction", "getTransferList")["PlayerData"].Any(p => (int)p["playerDataID"] == pid)) giver = guest;
			}
			Job12Friend.As(world.Server, giver, "postaction", "buycash", "pl", "2");
			for (int n = 1; n <= 50; n++) Job12Friend.As(world.Server, giver, "postaction", "buyplayer", "pid", pid.ToString(), "multiBuy", "false");
			Job12Friend.As(world.Server, giver, "postaction", "acceptClanTagInvite", "clanTag", data.clanData.clanTag);
			Assert.Equal(50, (int)Job12Friend.As(world.Server, giver, "postaction", "sendPlayerDonation", "clanId", clan, "pid", pid.ToString(), "mdID", own.ToString(), "xp", "50", "viewingCustomerID", data.clubData.customerID.ToString())["XPReceived"]);
			Actions.Click("OverlayCanvas/TopBar2(Clone)/TopBarLayer1/TopBarCoinImage");
			Actions.Click("Shop-PlayerCard1/PlayerCard");
			BuyCard(world);
			Assert.Equal(75, world.Gm.gameData.playerData.Single(p => p.playerDataID == pid).levelProgress);
			Actions.Click("PlayerCardShopModal/TopPanel/ModalTopPanel/CloseButton");

			// The member joins by the clan's tag and asks for that player.
			JObject member = Job12Friend.Guest(world.Server, "Guest Member");
			Job12Friend.As(world.Server, member, "postaction", "acceptClanTagInvite", "clanTag", data.clanData.clanTag);
			int asked = (int)Job12Friend.As(world.Server, member, "postaction", "sendPlayerRequestMessage", "clanId", clan, "pid", pid.ToString())["MessageData"]["clanData"]["clanMessages"].Last()["clanMessageID"];
			// The member's messages come with the reply to this club's next post.
			Actions.Click(Bar + "Club-MessageButton");
			Actions.Type(Bar + "Club-NonMobileSendMessage/Club-NonMobileMessageInputField", "who needs a card?");
			Actions.Click(Bar + "Club-MessageButton");
			string card = Content + "Message" + asked + "/DonateCardMessage";
			Assert.True(Actions.Until(() => GameObject.Find(card + "/DonateButton") != null, 10), "request drawn");
			Assert.Contains("Donate-CardYouHaveText: 75 / 2", Actions.Shown(card));
			int cash = data.clubData.cash, points = data.clubData.managerPoints, sent = world.Count("sendPlayerDonation");

			for (int n = 1; n <= 2; n++) {
				Actions.Click(card + "/DonateButton");
				Assert.True(world.Replied("sendPlayerDonation", sent + n));
				Actions.Wait(0.5f);
			}
			List<string> shown = Actions.Shown(card);
			Assert.Contains("CashTextToast(Clone): +5", shown);
			Assert.Contains("MPTextToast(Clone): +1", shown);
			Assert.Contains("CardTemplate-LevelProgress: 50 / 100", shown);
			Assert.Contains("Donate-CardYouHaveText: 25 / 2", shown);
			Assert.Equal((cash + 10, points + 2), (world.Gm.gameData.clubData.cash, world.Gm.gameData.clubData.managerPoints));
			Assert.Equal(25, (int)world.Stored()["playerData"].Single(p => (int)p["playerDataID"] == pid)["levelProgress"]);

			Actions.Click(card + "/DonateButton");
			Assert.True(JobWorld.ToastShown(Translation.GetText("requests-maxdonataion").Replace("{20}", "50")));
			Actions.Wait(0.5f);
			Assert.Equal(sent + 2, world.Count("sendPlayerDonation"));
			JObject requester = (JObject)Job12Friend.Guest(world.Server, "Guest Member")["gameData"];
			Assert.Equal(50, (int)requester["clanData"]["clanMessages"].Single(m => (int)m["clanMessageID"] == asked)["requestedPlayer"]["donateProgress"]);
			Assert.Equal(50, (int)requester["playerData"].Single(p => (int)p["playerDataID"] == pid)["levelProgress"]);
		}
	}

	// One card of the open player card's player bought from the transfer list, once its reply is in.
	static void BuyCard(JobWorld world)
	{
		int n = world.Count("buyplayer") + 1;
		Actions.Click("PlayerCardShopModal/BuyPlayer/Image");
		Assert.True(Actions.Until(() => world.Count("buyplayer") == n && GameObject.Find("PlayerCardShopModal/BuyPlayer/Image").GetComponent<Button>().interactable, 10), "bought " + n);
	}

	// The member's profile from its row of the open leaderboard (the manager's row is the first), drawn once the
	// member's profile data has come.
	static void Profile(JobWorld world, int memberID)
	{
		string row = Modal + "LeaderboardClanModal/BottomPanel/PlayersScrollView/ModalHitboxes/HitboxRow2";
		Assert.True(Actions.Until(() => GameObject.Find(row) != null, 10), "leaderboard");
		int asked = world.Count("viewProfile");
		Actions.Click(row);
		Assert.True(world.Replied("viewProfile", asked + 1));
		Assert.Contains("PlayerProfile-ClubNameText: Club " + memberID, Actions.Shown("ModalCanvas/ModalContents"));
	}

	// Two other clubs' clans invite this club while it is away; back in the game, the news tab shows both invites:
	// the first is refused and its row goes, the second accepted after a look at another tab, and the club is in that clan.
	[Fact]
	public void ClanInvitesFromTheNewsTabAreAcceptedAndRejected()
	{
		using (JobWorld world = new JobWorld()) {
			Assert.True(world.Start());
			int own = world.Gm.gameData.clubData.customerID;
			var invites = new List<(int clan, string text)>();
			foreach (string name in new[] { "Early Birds", "Night Owls" }) {
				JObject guest = Job12Friend.Guest(world.Server, "Guest " + name);
				int clan = (int)Job12Friend.As(world.Server, guest, "postaction", "createClan", "createClanName", name, "clanTrophies", "0", "clanType", "0")["clanData"]["clanID"];
				string sender = (string)guest["gameData"]["clubData"]["clubName"];
				Job12Friend.As(world.Server, guest, "postaction", "clanInvite", "clanId", clan.ToString(), "senderClubName", sender, "clanName", name, "invitedCustomerID", own.ToString());
				invites.Add((clan, Translation.GetText("clan-invite-message").Replace("{Friend Name}", sender).Replace("{AlleVio}", name)));
			}
			Assert.True(world.Start(freshDevice: false));
			Assert.True(Actions.Until(Scenes.MenuIsUp, 15));

			const string News = "ModalCanvas/ModalContents/NewsContents(Clone)";
			const string Row = "InfoPanel/ClanInviteRowHitbox(Clone)/Heading/";
			Assert.True(Actions.Click("GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/UpdatesButton"));
			List<string> shown = Actions.Shown(News);
			Assert.Contains("BodyText: " + invites[0].text, shown);
			Assert.Contains("BodyText: " + invites[1].text, shown);
			Assert.Contains("TitleText: " + Translation.GetText("invite"), shown);
			Assert.Contains("Text: " + Translation.GetText("dp-conf"), shown);

			Assert.True(Actions.Click(Row + "RejectButton"));
			Assert.True(world.Replied("rejectClanInvite"));
			Assert.DoesNotContain("BodyText: " + invites[0].text, Actions.Shown(News));
			Assert.Equal(new[] { invites[1].clan }, world.Stored()["clanInviteData"].Select(i => (int)i["ClanID"]));

			// Back on the news tab from the daily logins tab, the row that is still there still takes a tap.
			Assert.True(Actions.Click("ActivityModal/TabsPanel/DailyLoginsButton"));
			Assert.True(Actions.Click("ActivityModal/TabsPanel/NewsButton"));
			Actions.Wait(0.2f);
			Assert.True(Actions.Click(Row + "AcceptButton"));
			Assert.True(world.Replied("acceptClanInvite"));
			Assert.True(Actions.Until(() => world.Gm.gameData.clanData.clanID == invites[1].clan, 5), "joined");
			Assert.Contains("Club-NameText: Night Owls", Actions.Shown("OverlayCanvas/ClubOverlay/ClubHeading"));
			Assert.Contains("ClubName: Night Owls", Actions.Shown("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info"));
			Assert.Empty(world.Gm.gameData.clanInviteData);
		}
	}

	// A clan without a name: the code's toast, and nothing is sent.
	[Fact]
	public void AClanWithNoNameIsRefusedWithTheCodesToast()
	{
		using (JobWorld world = Job05NewClub.AtTheMenu()) {
			Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/CreateClubTab");
			Actions.Click(Create + "Club-CreateClubButton");

			Assert.True(JobWorld.ToastShown(Translation.GetText("enter-club-name")));
			Assert.Equal(0, world.Count("createClan"));
		}
	}
}
