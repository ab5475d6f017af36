using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J11: clans, through the game's Clan and its SocketClient against the server stand-in.
public class Job11ClanTests
{
	static void Chat(Clan clan, string text)
	{
		JobWorldB.NeedAll("Club-MessageBar/Club-MessageButton", typeof(Button), "Club-MessageBar/Club-MessageButton/Club-MessageText", typeof(Text));
		JobWorldB.Need("Clan/nonMobileMessageBar/Club-NonMobileMessageInputField", typeof(InputField)).GetComponent<InputField>().text = text;
		clan.SendNonMobileClanMessage();
	}

	[Fact]
	public void CreatingAClanMakesTheClubItsManagerAndAChatMessageIsAddedToIt()
	{
		using (var w = new JobWorldB()) {
			Clan clan = Clan.instance;
			GameObject button = JobWorldB.Need("CreateClanButton", typeof(Image), typeof(Button));

			clan.CreateClan(button, "Night Owls", "250", 0, "late games");

			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.clanData != null && w.Gm.gameData.clanData.clanID > 0), "clan created");
			Assert.Equal("Night Owls", w.Gm.gameData.clanData.clanName);
			Assert.Equal(250, w.Gm.gameData.clanData.requiredTrophies);
			Assert.Equal(2, w.Gm.gameData.clubData.clanRoleID);
			Assert.False(button.GetComponent<Button>().interactable);

			Chat(clan, "anyone for a friendly?");

			Assert.True(JobWorldB.StepUntil(() => w.Gm.gameData.clanData.clanMessages.Any(m => m.message == "anyone for a friendly?")), "message stored");
			ClanMessages sent = w.Gm.gameData.clanData.clanMessages.Last();
			Assert.Equal((w.Gm.gameData.clubData.customerID, w.Gm.gameData.clubData.clubName), (sent.customerID, sent.clubName));
		}
	}
}
