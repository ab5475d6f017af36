/*
 * Keeps the clan page, its timers and the shop's transfer cards on screen in step with the game
 * data. DrawClanPage finds the clan screen objects by name and stores many of them in fields,
 * along with the league pack and request-player deadlines, which the countdown methods read. Each
 * countdown method takes the current time in seconds, compares it with its deadline and switches
 * panels, buttons and timer text. UpdateClanMessageNotificationBlob drives the nav bar badge and
 * is called from both DrawClanPage and the request-player countdown. drawTransferList fills the
 * numbered shop slots with new cards, and the turn and reset methods flip three of those slots
 * with animator triggers, using shopCardsShown so the flip runs only once between resets.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using BRITEVEX.Player.PlayerFunctions;

public partial class GameManager : MonoBehaviour {

	/// <summary>
	/// Picks one of three league pack panels from where date_now falls against leaguePackTimer:
	/// before T+3 days it shows Collect with a countdown to T+3 days. From T+3 to T+6 days it may
	/// show Open. After that it shows Countdown, timing to T+7 days. The redraw through
	/// Clan.DrawClanLeaguePack runs only when the state that was visible before this call differs
	/// from the new one.
	/// </summary>
	public void updateLeaguePackCountDown(int date_now)
	{
		//Start possible update on clan page
		if(clan != null && clan.currentClanTab != 3)
		{
			// When clan is null this does not return, and the update goes ahead.
			return;
		}
		
		// The state is read from which panel was active before they are all hidden below. If
		// several were active, the last check wins. If none was active, leaguePackState keeps its
		// earlier value.
		if(leaguePackPanelCollect.GetActive() == true)
		{
			leaguePackState = LeaguePackState.CollectPack;
		}
		if(leaguePackPanelOpen.GetActive() == true)
		{
			leaguePackState = LeaguePackState.ClaimPack;
		}
		if(leaguePackPanelCountdown.GetActive() == true)
		{
			leaguePackState = LeaguePackState.CountDownPack;
		}
		
		int oneDaySeconds = 86400;

		// All three panels are hidden first, so at most one is active when the method ends.
		leaguePackPanelCollect.SetActive(false);
		leaguePackPanelOpen.SetActive(false);
		leaguePackPanelCountdown.SetActive(false);
		
		// This branch has no lower bound, so a date_now earlier than leaguePackTimer also lands
		// here.
		if(date_now < leaguePackTimer + (3*oneDaySeconds))
		{
			//Already in collect state, no point in updateing everything again
			if(leaguePackState != LeaguePackState.CollectPack)
			{
				// This redraws the league pack on the ClubOverlay object, passing -1, when the
				// collect state has just been entered.
				GameObject.Find("Clan").GetComponent<Clan>().DrawClanLeaguePack(GameObject.Find("OverlayCanvas").transform.Find("ClubOverlay").gameObject,-1);
			}
			
			// Example: leaguePackTimer = 0 and date_now = 86400 gives delta = 172800, so the label
			// shows "48:00" and ".00".
			float delta = Mathf.Abs((float)(leaguePackTimer + (3 * oneDaySeconds) - date_now));
			var t = new System.TimeSpan(0,0,(int)delta);
			// Hours come from TotalHours cast to int, so they do not wrap at 24, while minutes and
			// seconds come from the TimeSpan parts.
			leaguePackMinuteOutter.GetComponent<Text>().text = ((int)t.TotalHours).ToString("00") + ":" + t.Minutes.ToString("00");
			leaguePackSecondsOutter.GetComponent<Text>().text = "."+t.Seconds.ToString("00");

			leaguePackPanelCollect.SetActive(true);
		}
		else if(date_now < leaguePackTimer + (6 * oneDaySeconds))
		{
			// The Open panel appears only when nothing has been claimed yet, goalCountTotal is
			// above totalLevel[0], and goalCount is positive. Otherwise all three panels stay
			// hidden for this window.
			if(gameData.clanData.goalCountClaimed == 0 &&
			   gameData.clanData.goalCountTotal > configData.configLeaguePackData.totalLevel[0] && 
			   gameData.clanData.goalCount>0)
			{
				if(leaguePackState != LeaguePackState.ClaimPack)
				{
					GameObject.Find("Clan").GetComponent<Clan>().DrawClanLeaguePack(GameObject.Find("OverlayCanvas").transform.Find("ClubOverlay").gameObject,-1);
				}
				leaguePackPanelOpen.SetActive(true);
			} 
		}
		else
		{
			//Already in countdwon state, no point in updateing everything again
			if(leaguePackState != LeaguePackState.CountDownPack)
			{
				GameObject.Find("Clan").GetComponent<Clan>().DrawClanLeaguePack(GameObject.Find("OverlayCanvas").transform.Find("ClubOverlay").gameObject,-1);
			}
			
			// Here delta is not the local from the collect branch, which is out of scope, so it
			// names a class member. The countdown targets T+7 days and is clamped at 0, so past
			// that point the label holds "00:00" and ".00".
			delta = (float)((leaguePackTimer + (7 * oneDaySeconds)) - date_now);
			if(delta < 0) delta = 0;
			
			var t = new System.TimeSpan(0,0,(int)delta);
			// Only the minute text is null-checked, and the seconds text is written beside it on
			// the same condition.
			if(leaguePackCountdownMinuteOutter != null)
			{
				leaguePackCountdownMinuteOutter.GetComponent<Text>().text = ((int)t.TotalHours).ToString("00") + ":" + t.Minutes.ToString("00");
				leaguePackCountdownSecondsOutter.GetComponent<Text>().text = "."+t.Seconds.ToString("00");
			}
			
			leaguePackPanelCountdown.SetActive(true);
		}
	}

	/// <summary>
	/// Sets the club badge in the nav bar. A numMessages of -1 means the count is read back from
	/// the badge text. The card sprite with "1" marks an available request, the message sprite
	/// marks unread messages, and zero with no request hides the badge and clears
	/// messagesSinceLastLogin. Any exception, for example int.Parse failing on the label, is logged
	/// and swallowed.
	/// </summary>
	public void UpdateClanMessageNotificationBlob(bool requestAvailable, int numMessages = -1)
	{
		try
		{
			// The flag is stored so that DrawClanPage can pass the same request state back in on a
			// redraw.
			clanMsgBlobRequestState = requestAvailable;

			// The badge is looked up through the navigation bar hierarchy only when it is not
			// cached yet.
			if(clubNotificationImage == null)
			{
				var nav = GameObject.Find("NavigationBarSlide");
				clubNotificationImage = nav.transform.Find("NavImageLayer").transform.Find("ClubImage").transform.Find("MsgNotificationImage").gameObject;
			}
			
			clubNotificationImage.SetActive(true);
			
			if(numMessages == -1)
			{
				// Example: the badge shows "1" with the card sprite and false is passed, so the
				// count becomes 0 and the badge is hidden in the last branch.
				numMessages = int.Parse(clubNotificationImage.GetComponentInChildren<Text>().text);
				// The card sprite means the "1" shown is the request placeholder, not a message count.
				if(clubNotificationImage.GetComponent<SpriteRenderer>().sprite == BlipColourCard)
				{
					numMessages = 0;
				}
			}
			else
			{
				// An explicit count is written to the label first; in the request case it is then
				// overwritten with "1".
				clubNotificationImage.GetComponentInChildren<Text>().text = numMessages.ToString();
			}
			
			if(numMessages == 0 && requestAvailable)
			{
				clubNotificationImage.GetComponent<SpriteRenderer>().sprite = BlipColourCard;
				clubNotificationImage.GetComponentInChildren<Text>().text = "1";
			}
			else if(numMessages > 0)
			{
				clubNotificationImage.GetComponent<SpriteRenderer>().sprite = BlipColourMessage;
			}
			else
			{
				clubNotificationImage.GetComponentInChildren<Text>().text = "0";
				clubNotificationImage.SetActive(false);
				
				// The server is told of the online date only when the stored count drops from
				// nonzero to zero, so repeated hides do not post again.
				if(gameData.clubData.messagesSinceLastLogin != 0)
				{
					SetLastOnlineDate();
				}
				
				gameData.clubData.messagesSinceLastLogin = 0;
			}
		}
		catch(System.Exception e)
		{
			Util.DebugLog("UpdateClanMessageNotificationBlob() error'd: " + e.Message);
		}
	}
	
	/// <summary>
	/// Adds a new AjaxRequest component to this GameObject on each call and posts the single field
	/// postaction=setLastOnlineDate.
	/// </summary>
	private void SetLastOnlineDate()
	{
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		AjaxRequest req = gameObject.AddComponent<AjaxRequest>();
		
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add("postaction","setLastOnlineDate");
		
		req.Post(sendData, this.SetLastOnlineDateCallback);
	}
	
	/// <summary>
	/// The response is not inspected.
	/// </summary>
	private void SetLastOnlineDateCallback(UnityEngine.Networking.UnityWebRequest response)
	{
		
	}
	
	/// <summary>
	/// Switches the request-players button between available and waiting, comparing date_now with
	/// requestPlayerTimer. It returns at once until DrawClanPage has cached rpRequestButton in its
	/// in-clan branch. requestNotificationSet makes the badge update run only when the state
	/// changes, not on every tick.
	/// </summary>
	public void updateRequestPlayerCountDown(int date_now)
	{
		if(rpRequestButton == null)
		{
			return;
		}
		
		if(requestPlayerTimer < date_now)
		{
			// set state to available
			if(requestNotificationSet == false)
			{
				// Setting the flag first means later ticks in the available state skip the badge
				// call.
				requestNotificationSet = true;
				string messagesStillNotRead = clubNotificationImage.GetComponentInChildren<Text>().text;

				//Bring up blob in the nav bar
				UpdateClanMessageNotificationBlob(true, -1); 
			}
			
			// In the available state the clock, panel and both timer texts are hidden and only the
			// live request button is shown.
			requestPlayerState = PackState.PackAvailable;
			RequestClock.SetActive(false);
			RequestPanel.SetActive(false);
			RequestTimerMinuteOutter.SetActive(false);
			RequestTimerSecondsOutter.SetActive(false);
			rpDisabledButton.SetActive(false);
			rpRequestButton.SetActive(true);
		}
		else
		{
			// turn off notification
			if(requestNotificationSet == true)
			{
				// Leaving the available state lowers the badge's request marker once, with the
				// count read from its text.
				requestNotificationSet = false;
				UpdateClanMessageNotificationBlob(false, -1);
			}
			
			requestPlayerState = PackState.WaitForNextPack;
			rpRequestButton.SetActive(false);
			rpDisabledButton.SetActive(true);

			// Example: 3725 seconds remaining gives hours 1, minutes 2, seconds 5, shown as
			// "01:02" and ".05". Whole days are taken off and not shown, so 90000 seconds shows
			// "01:00" and ".00".
			float delta = Mathf.Abs((float)(date_now-requestPlayerTimer));
			float days = Mathf.Floor(delta / 86400);
			delta -= days * 86400;
			float hours = (Mathf.Floor(delta / 3600)) % 24;
			delta -= hours * 3600;
			float minutes = (Mathf.Floor(delta / 60)) % 60;
			delta -= minutes * 60;
			float seconds = Mathf.Floor(delta % 60);
			RequestClock.SetActive(true);
			RequestPanel.SetActive(true);
			RequestTimerMinuteOutter.SetActive(true);
			RequestTimerSecondsOutter.SetActive(true);
			
			RequestTimerMinuteOutter.transform.GetComponent<Text>().text = hours.ToString("00")+":"+minutes.ToString("00");
			RequestTimerSecondsOutter.transform.GetComponent<Text>().text = "."+seconds.ToString("00");
		}
	}
	
	/// <summary>
	/// Shows the free pack as ready or waiting from freePackTimer1 against date_now. freePackTimer2
	/// only decides whether the second pack image is tinted white or grey while the first is ready.
	/// The FreePack background sprite is swapped between the two sprites held on its PackOnClick.
	/// </summary>
	public void updateFreePackCountDown(int date_now)
	{
		if(FreePackTimerMinuteOutter == null)
		{
			return;
		}
		
		GameObject freePackImage1 = GameObject.Find("FreePackImage1");
		GameObject freePackImage2 = GameObject.Find("FreePackImage2");
		Color freePackImage1Color = freePackImage1.GetComponent<SpriteRenderer>().color;
		Color freePackImage2Color = freePackImage2.GetComponent<SpriteRenderer>().color;
		
		if(freePackTimer1 < date_now)
		{
			//set state to available 
			freePackState = PackState.PackAvailable;
			// White (1,1,1) marks a pack that can be opened, and grey (0.5,0.5,0.5) marks one
			// still waiting.
			freePackImage1.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f);
			if(freePackTimer2 < date_now) {
				freePackImage2.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f);
			}
			else {
				freePackImage2.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
			}
			FreePackTimerMinuteOutter.SetActive(false);
			FreePackTimerSecondsOutter.SetActive(false);
			fpOpen.SetActive(true);
			fpNextIn.SetActive(false);
			
			Sprite freePackSpriteOpen = GameObject.Find("FreePack").GetComponent<PackOnClick>().freePackBkgnd;
			GameObject.Find("FreePack").GetComponent<SpriteRenderer>().sprite =freePackSpriteOpen;
		}
		else
		{
			//set state to wait for next pack
			freePackState = PackState.WaitForNextPack;
			freePackImage1.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
			freePackImage2.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
			fpOpen.SetActive(false);
			fpNextIn.SetActive(true);
			
			//calculate the timer text
			float delta = Mathf.Abs((float)(date_now - freePackTimer1));
			// The time is split as in the request countdown: with 59 seconds left the text is
			// "00:00" and ".59", and days are dropped.
			float days = Mathf.Floor(delta / 86400);
			delta -= days * 86400;
			float hours = (Mathf.Floor(delta / 3600)) % 24;
			delta -= hours * 3600;
			float minutes = (Mathf.Floor(delta / 60)) % 60;
			delta -= minutes * 60;
			float seconds = Mathf.Floor(delta % 60);
			
			FreePackTimerMinuteOutter.SetActive(true);
			FreePackTimerSecondsOutter.SetActive(true);
			
			FreePackTimerMinuteOutter.transform.GetComponent<Text>().text = hours.ToString("00")+":"+minutes.ToString("00");
			FreePackTimerSecondsOutter.transform.GetComponent<Text>().text = "."+seconds.ToString("00");
			
			Sprite freePackDisabledSprite = GameObject.Find("FreePack").GetComponent<PackOnClick>().noPackBkgnd;
			GameObject.Find("FreePack").GetComponent<SpriteRenderer>().sprite = freePackDisabledSprite;
		}
	}

	/// <summary>
	/// Rebuilds the clan screen for one of three cases: no clan with club level below 2 shows the
	/// locked screen, no clan otherwise shows the join, create and search screens, and in a clan
	/// shows the overlay and message bar. It sets translated labels, the club name and the badge,
	/// and stores the panels and timer texts that the countdown methods later read. Tab buttons
	/// have their listeners removed before new ones are added, so repeated draws do not stack
	/// handlers.
	/// </summary>
	public void DrawClanPage()
	{
		var CanvasOverlay = GameObject.Find("OverlayCanvas");
		var clan = GameObject.Find("Clan").GetComponent<Clan>();
		var navBar = GameObject.Find("NavigationBarSlide");
		var clanPageCanvas = CanvasOverlay.transform.Find("ClubOverlay").gameObject;
		var clanPageHeadings = clanPageCanvas.transform.Find("ClubHeading").gameObject;
		var clanPageMsgBar = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("Club-MessageBar").gameObject;
		var clanPageInClan = GameObject.Find("ClubsScreen").transform.Find("Club-InClubScreen").gameObject;
		var clanPageTabs = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("TabsPanel").gameObject;
		var ClanPage = GameObject.Find("ClubsScreen");
		var clanPageNotInClan = GameObject.Find("ClubsScreen").transform.Find("Club-NotInClubScreen").gameObject;
		var clanPageSubTabs = ClanPage.transform.Find("Club-Tabs").gameObject;
		var clanPageSubTabBtns = ClanPage.transform.Find("Club-SubTabs").gameObject;
		var clanPageSubTabBtnsClans = clanPageSubTabBtns.transform.Find("ClanTabs").gameObject;
		var clanPageSubTabBtnsSocial = clanPageSubTabBtns.transform.Find("SocialTabs").gameObject;
		var clanPageNotAbleJoinClan = ClanPage.transform.Find("Club-CantJoinScreen").gameObject;
		var clanPageSocial = ClanPage.transform.Find("SocialScreenPanel").transform.gameObject;
		var clanPageSocialpanel = clanPageSocial.transform.Find("SocialPanel").transform.gameObject;
		var clanPageSocialpanelConnected = clanPageSocialpanel.transform.Find("UserConnectedContainer").gameObject;
		var clanPageSocialpanelNotConnected = clanPageSocialpanel.transform.Find("ConnectContainer").gameObject;
		
		// These are defaults; the locked branch later hides the clan sub-tab buttons again.
		clanPageSubTabBtnsClans.SetActive(true);
		clanPageSubTabBtnsSocial.SetActive(false);
		
		// The league pack panels are stored on every draw, whether or not the player is in a clan.
		leaguePackPanelCollect = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("LeaguePackPanelCollect").gameObject;
		leaguePackPanelOpen = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("LeaguePackPanelOpen").gameObject;
		leaguePackPanelCountdown = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("LeaguePackPanelCountdown").gameObject;
		
		clanPageHostingFriendly = clanPageHeadings.transform.Find("ClubHeading-HostingFriendly").gameObject;
		clanPageHeadingDefault = clanPageHeadings.transform.Find("ClubHeading-Default").gameObject;
		
		clanPageHostingFriendly.transform.Find("Club-HostingFriendly-Message1").GetComponent<Text>().text = Translation.GetText("friendly-match");
		clanPageHostingFriendly.transform.Find("Club-HostingFriendly-Message2").GetComponent<Text>().text = Translation.GetText("waiting-for-club-member");
		clanPageHostingFriendly.SetActive(false);
		
		GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info/ClubName").GetComponent<Text>().text = gameData.clanData.clanName;
		
		Transform badgeTransform = GameObject.Find("GameCanvas/ScreenScroller/MainScreen/MainContents/UserInfo/Info/BadgeImage").transform;
		GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().LoadClanBadge(gameData.clanData.badgeID, badgeTransform);
		
		var tabNoClanClan = clanPageSubTabBtnsClans.transform.Find("ClubsTab").gameObject;
		var tabNoClanCreate = clanPageSubTabBtnsClans.transform.Find("CreateClubTab").gameObject;
		var tabNoClanSearch = clanPageSubTabBtnsClans.transform.Find("SearchClubTab").gameObject;
		// Lock icons start hidden and are turned back on only in the low-level branch.
		tabNoClanClan.transform.Find("Locked").gameObject.SetActive(false);
		tabNoClanCreate.transform.Find("Locked").gameObject.SetActive(false);
		tabNoClanSearch.transform.Find("Locked").gameObject.SetActive(false);
		clanPageSubTabs.transform.Find("ClubsTab").GetComponentInChildren<Text>().text = Translation.GetText("club");
		clanPageSubTabs.transform.Find("FriendsClubTab").GetComponentInChildren<Text>().text = Translation.GetText("string-friends");

		//player not in a clan
		if(gameData.clanData.clanID == 0)
		{
			clanPageNotAbleJoinClan.SetActive(false);
			clanPageNotAbleJoinClan.transform.Find("ClubsLockedScreen").gameObject.SetActive(false);
			
			//turn off relevant screens
			clanPageCanvas.SetActive(false);
			clanPageInClan.SetActive(false);
			clanPageMsgBar.SetActive(false);
			// With this set to true, the request countdown's available branch skips the badge, and
			// its waiting branch clears the flag and lowers the request marker.
			requestNotificationSet = true;
			
			clanPageSubTabs.transform.Find("ClubsTab").GetComponent<Button>().onClick.RemoveAllListeners();
			clanPageSubTabs.transform.Find("FriendsClubTab").GetComponent<Button>().onClick.RemoveAllListeners();
			// Tab indexes 0 and 4 go to SwitchNotInClanTabs; the low-level branch below replaces
			// these listeners with LockedClanTabs(5) and LockedClanTabs(4).
			clanPageSubTabs.transform.Find("ClubsTab").GetComponent<Button>().onClick.AddListener(delegate() {clan.SwitchNotInClanTabs(0);});
			clanPageSubTabs.transform.Find("FriendsClubTab").GetComponent<Button>().onClick.AddListener(delegate() {clan.SwitchNotInClanTabs(4);});

			// A club level below 2 keeps clubs locked: the locked screen and the lock icons are
			// shown, and the clan sub-tab buttons are hidden.
			if(gameData.clubData.level < 2)
			{
				clanPageNotAbleJoinClan.SetActive(true);
				clanPageNotAbleJoinClan.transform.Find("ClubsLockedScreen").gameObject.SetActive(true);

				clanPageSubTabs.transform.Find("ClubsTab").GetComponent<Button>().onClick.RemoveAllListeners();
				clanPageSubTabs.transform.Find("FriendsClubTab").GetComponent<Button>().onClick.RemoveAllListeners();
				clanPageSubTabs.transform.Find("ClubsTab").GetComponent<Button>().onClick.AddListener(delegate() {clan.LockedClanTabs(5);});
				clanPageSubTabs.transform.Find("FriendsClubTab").GetComponent<Button>().onClick.AddListener(delegate() {clan.LockedClanTabs(4);});

				clanPageSubTabs.transform.Find("ClubsTab").GetComponent<Image>().sprite = activeTabBox;
				clanPageSubTabs.transform.Find("FriendsClubTab").GetComponent<Image>().sprite = inactiveTabBox;
				
				
				clanPageSubTabs.transform.Find("ClubsTab").GetComponentInChildren<Text>().text = Translation.GetText("club");
				clanPageSubTabs.transform.Find("FriendsClubTab").GetComponentInChildren<Text>().text = Translation.GetText("string-friends");
				
				tabNoClanClan.transform.Find("Locked").gameObject.SetActive(true);
				tabNoClanCreate.transform.Find("Locked").gameObject.SetActive(true);
				tabNoClanSearch.transform.Find("Locked").gameObject.SetActive(true);

				clanPageNotAbleJoinClan.transform.Find("ClubsLockedScreen").transform.Find("ClubUnlocksText").GetComponent<Text>().text =  Translation.GetText("unlocks-club");
				clanPageNotAbleJoinClan.transform.Find("ClubsLockedScreen").transform.Find("ClubUnlocksText1").GetComponent<Text>().text = Translation.GetText("manager-level");
				clanPageNotAbleJoinClan.transform.Find("ClubsLockedScreen").transform.Find("Club-LowLevel-description").GetComponent<Text>().text =  Translation.GetText("club-heading-description");
				// clanID is 0 in this branch, so the argument passed is always false.
				clan.DrawSocialPage(!(gameData.clanData.clanID == 0));
				
				clanPageNotInClan.SetActive(false);
				
				clanPageSubTabs.SetActive(true);
				clanPageSubTabBtns.SetActive(true);
				clanPageSubTabBtnsClans.SetActive(false);
			}
			else
			{
				clanPageNotAbleJoinClan.SetActive(false);
				clanPageNotInClan.SetActive(true);
				
				// Clubs, Create and Search map to SwitchNotInClanTabs indexes 0, 1 and 2, with
				// Clubs drawn as the active tab.
				clanPageSubTabs.transform.Find("ClubsTab").GetComponent<SpriteRenderer>().sprite = activeTabBox;
				tabNoClanClan.GetComponent<SpriteRenderer>().sprite = activeTabBox;
				tabNoClanCreate.GetComponent<SpriteRenderer>().sprite = inactiveTabBox;
				tabNoClanSearch.GetComponent<SpriteRenderer>().sprite = inactiveTabBox;
				
				tabNoClanClan.GetComponent<Button>().onClick.RemoveAllListeners();
				tabNoClanCreate.GetComponent<Button>().onClick.RemoveAllListeners();
				tabNoClanSearch.GetComponent<Button>().onClick.RemoveAllListeners();
				tabNoClanClan.GetComponent<Button>().onClick.AddListener(delegate() {clan.SwitchNotInClanTabs(0);});
				tabNoClanCreate.GetComponent<Button>().onClick.AddListener(delegate() {clan.SwitchNotInClanTabs(1);});
				tabNoClanSearch.GetComponent<Button>().onClick.AddListener(delegate() {clan.SwitchNotInClanTabs(2);});
				
				clan.SetupNotInClanScreens();
			}
		}
		else //player in a clan
		{		
			// In a clan, the sub-tabs and the locked screen are hidden and the overlay, message
			// bar and in-clan screen are shown.
			GameObject.Find("ClubName").GetComponent<Text>().text = gameData.clanData.clanName;
			
			clanPageSubTabs.SetActive(false);
			clanPageSubTabBtns.SetActive(false);
			clanPageNotAbleJoinClan.SetActive(false);
			clanPageCanvas.SetActive(true);
			clanPageMsgBar.SetActive(true);
			clanPageInClan.SetActive(true);
			clanPageNotInClan.SetActive(false);
			
			clan.SetupInClanScreens();
			
			// update def clan info
			requestPlayerTimer = gameData.clubData.playerRequestTime + 25200;
			
			// These four objects are what the request countdown toggles. Its deadline,
			// requestPlayerTimer, is set just above to playerRequestTime plus 25200.
			RequestClock = clanPageMsgBar.transform.Find("RequestClock").gameObject;
			RequestPanel = clanPageMsgBar.transform.Find("RequestPanel").gameObject;
			RequestTimerMinuteOutter = clanPageMsgBar.transform.Find("Request-Timer-Digital").gameObject;
			RequestTimerSecondsOutter = clanPageMsgBar.transform.Find("Request-Timer-Digital-Second").gameObject;
			
			// The three league pack windows are measured from goalCountTime.
			leaguePackTimer = gameData.clanData.goalCountTime;
			leaguePackMinuteOutter = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("LeaguePackPanelCollect").Find("Ends In Panel").Find("Tl-Timer-Digital").gameObject;
			leaguePackSecondsOutter = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("LeaguePackPanelCollect").Find("Ends In Panel").Find("Tl-Timer-Digital-Seconds").gameObject;
			
			leaguePackCountdownMinuteOutter = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("LeaguePackPanelCountdown").Find("Starts In Panel").Find("Tl-Timer-Digital").gameObject;
			leaguePackCountdownSecondsOutter = CanvasOverlay.transform.Find("ClubOverlay").transform.Find("LeaguePackPanelCountdown").Find("Starts In Panel").Find("Tl-Timer-Digital-Seconds").gameObject;
			
			// Assigning rpRequestButton here is what lets updateRequestPlayerCountDown run past
			// its null guard.
			rpDisabledButton =  clanPageMsgBar.transform.Find("Club-DonateButton-disabled").gameObject;
			rpDisabledButton.transform.Find("Club-DonateText").GetComponent<Text>().text = Translation.GetText("request-players");
			rpRequestButton =  clanPageMsgBar.transform.Find("Club-DonateButton").gameObject;
			rpDisabledButton.transform.Find("Club-DonateText").GetComponent<Text>().text = Translation.GetText("request-players");
			
			clubNotificationImage =  navBar.transform.Find("NavImageLayer").transform.Find("ClubImage").transform.Find("MsgNotificationImage").gameObject;
			// The badge is redrawn with the stored request state and the message count saved in
			// the club data.
			UpdateClanMessageNotificationBlob(clanMsgBlobRequestState, gameData.clubData.messagesSinceLastLogin);
			requestPlayerStart = true;
			
			// Clearing the flag makes the next countdown tick in the available state raise the
			// request marker on the badge.
			requestNotificationSet = false;
		}

		
	}
	
	/// <summary>
	/// Returns without drawing until tutorialWins reaches 2. Otherwise it destroys any card in
	/// slots Shop-PlayerCard1..N, spawns one card per player, and parents card i into slot i+1 with
	/// its coin price. Each index needs a slot and a text object named for it, since Find returning
	/// null would throw.
	/// </summary>
	public void drawTransferList(PlayerData[] transferPlayers)
	{	
		if(gameData.clubData.tutorialWins < 2)
		{
			return;
		}

		int[] playerDataIDs = gameData.playerDataIDs;
		
		//refresh
		Transform shopPlayerCardsSection = GameObject.Find("ShopScreenScroll").transform.Find("ScrollView").Find("Viewport").Find("Content").Find("PlayerCardsSection");
		// Slot names are 1-based, so the clearing loop runs from 1 to Length inclusive.
		for(int i = 1; i <= transferPlayers.Length; i++)
		{
			Transform shopPlayerCardSlot = shopPlayerCardsSection.Find("Shop-PlayerCard"+i);
			if(shopPlayerCardSlot.Find("PlayerCard"))
			{
				Destroy(shopPlayerCardSlot.Find("PlayerCard").gameObject);
			}
		}
		
		spawnedTransferCards = new GameObject[transferPlayers.Length];
		
		for(int i = 0; i < transferPlayers.Length; i++)
		{
			spawnedTransferCards[i] = Instantiate(this.PlayerCard);
			spawnedTransferCards[i].transform.name = "PlayerCard";
			spawnedTransferCards[i].GetComponent<PlayerCard>().PlayerData = transferPlayers[i];
			
			// When the player is also in gameData.playerDataIDs, the card takes level, progress
			// and rating from the entry at the same index in gameData.playerData. For example, an
			// ID at position 3 reads playerData[3], and an ID not found gives -1, so the values
			// are left as they came.
			int index = System.Array.IndexOf(gameData.playerDataIDs, transferPlayers[i].playerDataID);
			if(index > -1)
			{
				spawnedTransferCards[i].GetComponent<PlayerCard>().PlayerData.level = gameData.playerData[index].level;
				spawnedTransferCards[i].GetComponent<PlayerCard>().PlayerData.levelProgress = gameData.playerData[index].levelProgress;
				spawnedTransferCards[i].GetComponent<PlayerCard>().PlayerData.levelRating = gameData.playerData[index].levelRating;
			}
			
			spawnedTransferCards[i].GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.ShopPlayer,false);
			string parentContainer = string.Empty;
			string parentText = string.Empty;
			
			int numPlayerDataIDs = BRITEVEX.Player.PlayerFunctions.PlayerFunctions.GetPlayerCardType(transferPlayers[i].rating, "N");
			
			parentContainer = "Shop-PlayerCard" + (i+1).ToString();
			parentText = "Shop-PlayerCard" + (i+1).ToString()+"-text";
			// Passing false keeps the card's local layout, not its world position, when it moves
			// under the slot.
			spawnedTransferCards[i].transform.SetParent(shopPlayerCardsSection.Find(parentContainer), false);
			// The price label is found scene-wide by name and set to the formatted coinValue.
			GameObject.Find(parentText).GetComponent<Text>().text = Util.NumberFormatter(transferPlayers[i].coinValue);
			
			spawnedTransferCards[i].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
			RectTransform rt = spawnedTransferCards[i].transform.GetComponent<RectTransform>();
			// The card is offset by half its width right and half its height down from the anchor.
			// A 200 by 300 card, for example, ends at (100, -150).
			rt.anchoredPosition = new Vector2(rt.rect.width / 2f, -rt.rect.height / 2f); 
		}
	}
	
	/// <summary>
	/// Starts the flip coroutines for slots 1 to 3 only while the cards are hidden, and sets
	/// shopCardsShown so later calls do nothing until ResetShopCardsToHidden.
	/// </summary>
	public void TurnShopPlayerCards()
	{
		if(shopCardsShown == false)
		{
			Transform shopPlayerCardsSection = GameObject.Find("ShopScreenScroll").transform.Find("ScrollView/Viewport/Content/PlayerCardsSection");
			StartCoroutine(TurnShopPlayerCard(1, shopPlayerCardsSection));
			StartCoroutine(TurnShopPlayerCard(2, shopPlayerCardsSection));
			StartCoroutine(TurnShopPlayerCard(3, shopPlayerCardsSection));
			shopCardsShown = true;
		}
	}

	IEnumerator TurnShopPlayerCard(int cardNum, Transform cardsSection)
	{
		// The delay grows with the slot number, 0.2, 0.4 and 0.6 seconds, so the cards turn one
		// after another.
		yield return new WaitForSeconds(cardNum * 0.2f);
		cardsSection.Find("Shop-PlayerCard"+cardNum).GetComponent<Animator>().SetTrigger("Rotate");
	}

	/// <summary>
	/// Fires the Reset trigger on all three slots at once and clears shopCardsShown so the next
	/// TurnShopPlayerCards flips them again.
	/// </summary>
	public void ResetShopCardsToHidden()
	{
		Transform shopPlayerCardsSection = GameObject.Find("ShopScreenScroll").transform.Find("ScrollView/Viewport/Content/PlayerCardsSection");
		ResetShopPlayerCard(1, shopPlayerCardsSection);
		ResetShopPlayerCard(2, shopPlayerCardsSection);
		ResetShopPlayerCard(3, shopPlayerCardsSection);
		shopCardsShown = false;
	}

	void ResetShopPlayerCard(int cardNum, Transform cardsSection)
	{
		cardsSection.Find("Shop-PlayerCard"+cardNum).GetComponent<Animator>().SetTrigger("Reset");
	}


	/// <summary>
	/// Calls drawPackSlots with 0 and false.
	/// </summary>
	public void drawOpenPackSlot()
	{
		this.drawPackSlots(0, false);
	}
}
