using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J11: clans from the club tab, by taps: a clan created with its name and options, a chat message through the
// non-mobile field, a card request; a second club (a guest posted straight to the server) joins by the clan's tag
// and asks for a card, which this club's donate button answers.
public class Job11ClanTests
{
	const string Create = "GameCanvas/ScreenScroller/ClubsScreen/Club-NotInClubScreen/Club-CreateClub/";
	const string Bar = "OverlayCanvas/ClubOverlay/Club-MessageBar/";
	const string Content = "GameCanvas/ScreenScroller/ClubsScreen/Club-InClubScreen/ScrollView/Viewport/Content/";

	static JObject Post(JobWorld world, params string[] fields)
	{
		var form = new Dictionary<string, string>();
		for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
		return world.Server.Handle(form);
	}

	[Fact]
	public void AClanCreatedOnTheClubTabGetsAChatMessageACardRequestAndAMembersRequest()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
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
			JObject member = Post(world, "postaction", "getguest", "platformid", "Guest Member", "lang", "English");
			string session = (string)member["SessionID"];
			Post(world, "postaction", "acceptClanTagInvite", "clanTag", data.clanData.clanTag, "sessionid", session);
			Post(world, "postaction", "sendPlayerRequestMessage", "clanId", data.clanData.clanID.ToString(), "pid", "101", "sessionid", session);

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

			// Another clan, found from the club's search tab.
			JObject rival = Post(world, "postaction", "getguest", "platformid", "Guest Rival", "lang", "English");
			int rivalClan = (int)Post(world, "postaction", "createClan", "createClanName", "Early Birds", "clanTrophies", "0", "clanType", "0", "sessionid", (string)rival["SessionID"])["clanData"]["clanID"];
			Actions.Click("OverlayCanvas/ClubOverlay/Club-SubTabs/ClanTabs/SearchClubTab");
			Actions.Type("Clan/searchPanel/InputField", "early");
			Actions.Click("Clan/searchPanel/SearchButton");
			Assert.True(Actions.Until(() => Actions.Shown("Clan/searchPanel/SearchListContainer/SearchListScrollView/SearchListPanel/SearchListRow" + rivalClan).Contains("NameText: Early Birds"), 10), "clan found");
			Actions.Click("OverlayCanvas/ClubOverlay/TabsPanel/ClubButton");

			// The member's request: this club has none of that card's cards to give, and the button says so.
			Actions.Click(Content + "Message" + asked.clanMessageID + "/DonateCardMessage/DonateButton");
			Assert.True(JobWorld.ToastShown(Translation.GetText("requests-no-xp")));
			Assert.Equal(0, world.Count("sendPlayerDonation"));
		}
	}

	// A clan without a name: the code's toast, and nothing is sent.
	[Fact]
	public void AClanWithNoNameIsRefusedWithTheCodesToast()
	{
		using (JobWorld world = JobWorld.SignedIn()) {
			Actions.Click("GameCanvas/ScreenScroller/ClubsScreen/Club-SubTabs/ClanTabs/CreateClubTab");
			Actions.Click(Create + "Club-CreateClubButton");

			Assert.True(JobWorld.ToastShown(Translation.GetText("enter-club-name")));
			Assert.Equal(0, world.Count("createClan"));
		}
	}
}
